/*
 * Calls Play(0) on the attached Animator once a second, starting at once. It does this maxTime - 1
 * times in all and then cancels the repeat, so with maxTime 3 it plays twice, and with 1 or less
 * it never plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class buttonCompraAnimation : MonoBehaviour
{
    private Animator anim;
    public int maxTime;
    private int index;

    void Start()
    {
        anim = GetComponent<Animator>();
        anim.enabled = true;
        InvokeRepeating("ReplayAnimForStart",0f,1.0f);
    }
    private void ReplayAnimForStart()
    {
        index += 1;
        if (index < maxTime)
        {
            anim.Play(0);
        }
        else
        {
            CancelInvoke("ReplayAnimForStart");
        }
    }
}
