/*
 * Opens a closed package with a swipe. While the first child is active, press and release
 * positions are compared. A drag longer than half the screen width plays this object's audio and
 * invokes that child's button click. The child's Button is disabled in Awake, so taps do nothing,
 * but its onClick can still be invoked from code.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

    public class SwipeMgr : MonoBehaviour
    {
        public GameObject closedPackage;
        public Animator closedPackageAnimator;

        public float minDistance;

        private float distance;
        private Vector2 initPos;
        private Vector2 endPos;

        private void Awake()
        {
            minDistance = Screen.width * 0.5f;
            // Requires at least one child, and that first child must carry a Button and an
            // Animator.
            closedPackage = transform.GetChild(0).gameObject;
            closedPackage.GetComponent<Button>().enabled = false;
            closedPackageAnimator = closedPackage.GetComponent<Animator>();
        }

        void Update()
        {
            if (closedPackage.activeInHierarchy)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    initPos = Input.mousePosition;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    endPos = Input.mousePosition;
                    distance = Vector2.Distance(initPos, endPos);
                    print(distance);
                    // Zeroed positions mark a used swipe, so a release with no fresh press cannot
                    // open again. On a 1080-wide screen the drag must exceed 540.
                    if (distance > minDistance && initPos != Vector2.zero && endPos != Vector2.zero)
                    {
                        OpenPackage();
                        initPos = Vector2.zero;
                        endPos = Vector2.zero;
                    }
               }
            }
        }

        private void OpenPackage()
        {
            // An AudioSource must be on this same object.
            GetComponent<AudioSource>().Play();
            closedPackage.GetComponent<Button>().onClick.Invoke();
        }
}
