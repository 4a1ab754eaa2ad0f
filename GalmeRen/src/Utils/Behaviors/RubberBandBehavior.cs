/*
 * Shows a rubber-band selection adorner over a Selector, adding one lazily created, reused adorner
 * to the element's adorner layer on every Loaded.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interactivity;
using GalmeRen.Utils.Adorners;

namespace GalmeRen.Utils.Behaviors {
    /// <summary>
    /// 複数並べたサムネをラバーバンドで選択させるビヘイビア
    /// </summary>
    [Description("Enable Rubberband selection for a WPF Selector object.")]
    public class RubberBandBehavior : Behavior<Selector> {
        protected override void OnAttached() {
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            base.OnAttached();
        }

        private RubberBandAdorner _adorner;
        private AdornerLayer _layer;

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e) {
            // Loaded can fire again when the element re-enters the tree, so the adorner is first
            // removed from the layer it was added to.
            if (this._layer != null) {
                this._layer.Remove(this._adorner);
                this._layer = null;
            }
            this._adorner ??= new RubberBandAdorner(this.AssociatedObject);
            var layer = AdornerLayer.GetAdornerLayer(this.AssociatedObject);
            // With no adorner layer above the element nothing is added and _layer stays null.
            if (layer != null) {
                layer.Add(this._adorner);
                this._layer = layer;
            }
        }

        protected override void OnDetaching() {
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            base.OnDetaching();
        }
    }
}
