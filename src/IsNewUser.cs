/*
 * Holds one flag, set through SetNew, saying whether the user is new.
 */
using UnityEngine;

public class IsNewUser : MonoBehaviour
{
    public bool isNew;

    public void SetNew(bool value)
    {
        isNew = value;
    }
}
