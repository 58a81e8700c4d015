/*
 * Wrappers that nest registration, user-edit and subscription data under one named field, so the
 * JSON gains an outer object keyed by for_user_registration_form, for_user_edit_form or
 * subscription.
 */
using UnityEngine;

public class RequestData : MonoBehaviour
{
}

[System.Serializable]
public class RegisterReqestData
{
    public UserDataRegister for_user_registration_form;

    public RegisterReqestData(UserDataRegister userDataRegister)
    {
        for_user_registration_form = userDataRegister;
    }
}

[System.Serializable]
public class EditUserRequestData
{
    public UserEditableData for_user_edit_form;

    public EditUserRequestData(UserEditableData userData)
    {
        for_user_edit_form = userData;
    }
}

[System.Serializable]
public class SubscriptionRequestData
{
    public Subscription subscription;
}
