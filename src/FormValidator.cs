using System.Text;
using System.Windows.Forms;
using SafeQUIClient.Resources;

namespace SafeQUIClient
{
    public static class FormValidator
    {
        public static bool IsTextBoxEmpty(ErrorProvider errorProvider, Control control)
        {
            // Clear removes errors from every control on this provider, so only the control
            // checked last shows one.
            errorProvider.Clear();
            if (string.IsNullOrEmpty(control.Text))
            {
                errorProvider.SetError(control, Resource.ResourceManager.GetString("EmptyField"));
                return true;
            }
            return false;
        }
    }
}
