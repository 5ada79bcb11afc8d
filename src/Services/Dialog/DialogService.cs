using System.Threading.Tasks;

namespace Branevel.Mobile.Services.Dialog;

public interface IDialogService
{
    void ShowToast(string message);
}

/// <summary>
/// A dialog with two buttons and a cancel one; returns the text of the button chosen.
/// </summary>
public interface IAlert
{
    Task<string> Display(string title, string message, string firstButton, string secondButton, string cancel);
}

public class DialogService : IDialogService
{
    public void ShowToast(string message)
    {
        Acr.UserDialogs.UserDialogs.Instance.Toast(new Acr.UserDialogs.ToastConfig(message) { Position = Acr.UserDialogs.ToastPosition.Bottom });
    }
}
