/*
 * A Freezable carrying any object in its Data dependency property, so XAML resources can hold a
 * bound value that elements elsewhere reference.
 */
using System.Windows;

namespace GalmeRen.UserControls.FolderList.ViewModels
{
    public class BindingProxy : Freezable
    {
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));

        /// <summary>
        /// Freezable requires this override to create new instances, for example when cloning.
        /// </summary>
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return this.GetValue(DataProperty); }
            set { this.SetValue(DataProperty, value); }
        }
    }
}
