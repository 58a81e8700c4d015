/*
 * Sends unsubscribe requests for two payment routes. When the server call returns, each marks the
 * user as not subscribed in both User.data and User.userData and then runs the callback. The
 * response content is not checked.
 */
using System;
using UnityEngine;

public static class PagosServices
{
    public static void UnsuscribeMP(Action callback)
    {
        WWWForm form = new WWWForm();
        form.AddField("dummy", "dummy");
        Request.DoOnServer("api/v1/pagos/unsubscribeMP", true, form, (WWW www) =>
        {
            User.data.alreadySubscribed = "false";
            User.userData["alreadySubscribed"] = "false";
            callback.Invoke();
        });
    }
    
    public static void UnsuscribeTCB(int phone, int carrierId, int pin, Action callback)
	{
		WWWForm form = new WWWForm();
		form.AddField("phone", phone);
		form.AddField("carrierId", carrierId);
		form.AddField("pin", pin);

		Request.DoOnServer("api/v1/pagos/unsubscribeTCB", true, form, (WWW www) =>
		{
			User.data.alreadySubscribed = "false";
			User.userData["alreadySubscribed"] = "false";
			callback.Invoke();
		});
    }
}
