/*
 * Edits a custom special effect in the preview through four choices: layer type, layer (strata),
 * direction and depth. Each choice is an index into a list of CustomSpecialEffectVarDesc, filled
 * once from CustomizeSpecialEffectController when the control is built. Three sliders give the
 * type, strata and depth indices, and the knob angle gives the direction index. Any slider change,
 * or the knob finishing a turn, calls ApplySpecialEffect, which pushes the four picks to
 * PreviewView and raises SpecialEffectChanged. SetSpecialEffect goes the other way, moving the
 * controls to match an existing effect with the handlers detached so that nothing is sent back.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MonetData;
using MonetEngine;
using MonetEngine.Controller;
using MonetData.Struct;

namespace PAShell.Feature.SpecialEffect
{
    /// <summary>
    /// Interaction logic for SPEffectLayers.xaml
    /// </summary>
    public partial class SPEffectLayers : UserControl
    {
        public MonetPreviewView PreviewView { get; set; }

        public delegate void OnSpecialEffectChanged();
        public event OnSpecialEffectChanged SpecialEffectChanged;

        /// <summary>
        /// Lookup tables indexed directly by control positions, so each slider's range must stay
        /// within the count of its list.
        /// </summary>
        private List<CustomSpecialEffectVarDesc> _layerTypes = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _layerNames = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _layerDirections = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _layerDepths = new List<CustomSpecialEffectVarDesc>();

        public SPEffectLayers()
        {
            InitializeComponent();

            // In the designer the lists stay empty and no handlers are attached.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                CustomizeSpecialEffectController.GetCustomSpecialEffectLayerTypes(ref _layerTypes);
                CustomizeSpecialEffectController.GetCustomSpecialEffectLayers(ref _layerNames);
                CustomizeSpecialEffectController.GetCustomSpecialEffectLayerDirections(ref _layerDirections);
                CustomizeSpecialEffectController.GetCustomSpecialEffectLayerDepths(ref _layerDepths);

                // Reset control values.
                this.Slider_Type.Value = 0;
                // These resets happen before RegisterEventHandlers, so they don't call
                // ApplySpecialEffect while PreviewView is still unset.
                this.Slider_Strata.Value = 2;
                this.Slider_LayerTools.Value = 0;

                RegisterEventHandlers();
            }
        }

        private void RegisterEventHandlers()
        {
            this.Slider_Type.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_Type_ValueChanged);
            this.Slider_Strata.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_Strata_ValueChanged);
            this.Slider_LayerTools.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_LayerTools_ValueChanged);
        }

        private void UnregisterEventHandlers()
        {
            // A new delegate for the same instance method compares equal to the one added, so this
            // removal detaches the earlier subscription.
            this.Slider_Type.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider_Type_ValueChanged);
            this.Slider_Strata.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider_Strata_ValueChanged);
            this.Slider_LayerTools.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider_LayerTools_ValueChanged);
        }

        private void Slider_Type_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        private void Slider_Strata_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        private void Slider_LayerTools_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        public void ApplySpecialEffect()
        {
            CustomSpecialEffectVarDesc layerType = _layerTypes[(int)this.Slider_Type.Value];
            CustomSpecialEffectVarDesc layerName = _layerNames[(int)this.Slider_Strata.Value];
            // The knob's angle is split into equal sectors, one per direction: with 8 directions,
            // 100 degrees gives (int)(100 * 8 / 360) = 2. An angle of 360 or more would index past
            // the end, so Angle is expected in [0, 360).
            CustomSpecialEffectVarDesc layerDirection = _layerDirections[(int)(this.Knob.Angle * _layerDirections.Count / 360d)];
            CustomSpecialEffectVarDesc layerDepth = _layerDepths[(int)this.Slider_LayerTools.Value];

            // PreviewView must be assigned before the first control change reaches this call.
            PreviewView.CustomizeSpecialEffectController.ApplyCustomSpecialEffectLayer( layerType,
                                                                                         layerName,
                                                                                         layerDirection,
                                                                                         layerDepth );

            this.SpecialEffectChanged();
        }

        public void SetSpecialEffect( MonetData.ObjectProperty.PropertyStruct.CustomSpecialEffect sepcialEffect )
        {
            CustomSpecialEffectVarDesc layerType = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc layerName = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc layerDirection = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc layerDepth = new CustomSpecialEffectVarDesc();

            CustomizeSpecialEffectController.TransferToLayerDesc( sepcialEffect,
                                                                  ref layerType,
                                                                  ref layerName,
                                                                  ref layerDirection,
                                                                  ref layerDepth );

            // Handlers are detached so that setting the controls below doesn't run
            // ApplySpecialEffect and re-apply the effect being loaded.
            UnregisterEventHandlers();
            // IdentifyID is used as the control position, so it has to match the item's index in
            // the matching list.
            this.Slider_Type.Value = layerType.IdentifyID;
            this.Slider_Strata.Value = layerName.IdentifyID;
            // Inverse of the sector mapping in ApplySpecialEffect: direction 2 of 8 gives 2 * 360
            // / 8 = 90 degrees, which maps back to index 2.
            this.Knob.Angle = layerDirection.IdentifyID * 360 / _layerDirections.Count;
            this.Knob.RotationIsAnimated = false;
            this.Slider_LayerTools.Value = layerDepth.IdentifyID;
            RegisterEventHandlers();
        }

        private void Knob_DialFinished(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }
    }
}
