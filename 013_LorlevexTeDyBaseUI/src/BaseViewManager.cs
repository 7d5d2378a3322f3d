/*
 * Abstract WPF control base whose protected constructor builds the control's declared content.
 */
using System.Windows;
using System.Windows.Controls;
using Lorlevex.Ixrivo.Framework.Base.UI;

namespace Lorlevex.TeDy.Base.UI
{
    public abstract partial class BaseViewManager : IxrivoUserControl
    {
        protected BaseViewManager()
        {
            // Runs in the base constructor, so derived constructors find the content already
            // built.
            InitializeComponent();
        }
    }
}
