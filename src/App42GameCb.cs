using System;
using com.shephertz.app42.paas.sdk.csharp;

/// <summary>
/// App42 callback that hands the server's answer to an on-success action and an error to an
/// on-error action.
/// </summary>
public class App42GameCb : App42CallBack
{
    private Action<object> m_OnSuccess;
    private Action<Exception> m_OnError;

    public App42GameCb(Action<object> onSuccess, Action<Exception> onError)
    {
        m_OnSuccess = onSuccess;
        m_OnError = onError;
    }

    public void OnSuccess(object response)
    {
        m_OnSuccess(response);
    }

    public void OnException(Exception e)
    {
        m_OnError(e);
    }
}
