using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLogIn : StateMachineBehaviour {

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs on every entry into this state and replaces the open scene.
        SceneManager.LoadScene("LogIn");
    }
}
