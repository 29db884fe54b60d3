/*
 * Checks whether a control's text is null or empty; if it is, a localized empty-field error is
 * attached to that control through the given ErrorProvider and true is returned.
 */
using System.Text;
using System.Windows.Forms;
using SafeQUIClient.Resources;

namespace SafeQUIClient
{
    public static class FormValidator
    {
        public static bool IsTextBoxEmpty(ErrorProvider errorProvider, Control control)
        {
            // Only this control's error is cleared, so other fields keep theirs.
            errorProvider.SetError(control, "");
            if (string.IsNullOrEmpty(control.Text))
            {
                errorProvider.SetError(control, Resource.ResourceManager.GetString("EmptyField"));
                return true;
            }
            return false;
        }
    }
}
