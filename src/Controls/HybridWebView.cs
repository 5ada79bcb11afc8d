namespace Branevel.Mobile.Controls;

public class JavaScriptActionEventArgs : EventArgs
{
    public JavaScriptActionEventArgs(string payload)
    {
        Payload = payload;
    }

    public string Payload { get; }
}

/// <summary>
/// The web view that shows the front site. The site calls the app through the bridge (InvokeAction);
/// the platform handler loads Source and tells whether it can go back.
/// </summary>
public class HybridWebView : View
{
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(nameof(Source), typeof(string), typeof(HybridWebView));

    public static readonly BindableProperty CanGoBackProperty =
        BindableProperty.Create(nameof(CanGoBack), typeof(bool), typeof(HybridWebView), false, BindingMode.OneWayToSource);

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    public bool CanGoBack
    {
        get => (bool)GetValue(CanGoBackProperty);
        set => SetValue(CanGoBackProperty, value);
    }

    public event EventHandler<JavaScriptActionEventArgs> JavaScriptAction;

    public void InvokeAction(string payload)
    {
        JavaScriptAction?.Invoke(this, new JavaScriptActionEventArgs(payload));
    }

    public Task<string> EvaluateJavaScriptAsync(EvaluateJavaScriptAsyncRequest request)
    {
        Handler?.Invoke(nameof(EvaluateJavaScriptAsync), request);
        return request.Task;
    }
}
