/*
 * Hosts the controls for the zoom special effect: four option lists are loaded once from the
 * engine controller and indexed by three sliders and a rotary knob. Slider changes and the knob's
 * DialFinished event call ApplySpecialEffect, which passes the selected descriptors to the preview
 * view's controller and raises SpecialEffectChanged. SetSpecialEffect decodes a stored effect back
 * into the controls with the slider handlers detached, so loading does not apply it again. The
 * knob angle and the direction index are converted both ways by splitting 360 degrees evenly among
 * the directions.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using MonetEngine;
using MonetData.Struct;

namespace PAShell.Feature.SpecialEffect
{
    /// <summary>
    /// Zoom Special Effect
    /// </summary>
    public partial class SPEffectZoom : UserControl
    {
        #region Internal Members
        /// <summary>
        /// Filled in the constructor; the Type, Strata and ZoomTools sliders index types, segments
        /// and depths, so each slider's maximum must stay below its list's count.
        /// </summary>
        private List<CustomSpecialEffectVarDesc> _zoomTypes = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _zoomSegments = new List<CustomSpecialEffectVarDesc>();
        /// <summary>
        /// Each direction owns an equal sector of the knob's 360 degrees.
        /// </summary>
        private List<CustomSpecialEffectVarDesc> _zoomDirections = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _zoomDepths = new List<CustomSpecialEffectVarDesc>();
        #endregion

        public MonetEngine.MonetPreviewView PreviewView { get; set; }

        #region Construction Functions
        public SPEffectZoom()
        {
            InitializeComponent();

            // In the designer the engine is not called, so the lists stay empty and no handlers
            // are attached.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectZoomTypes(ref _zoomTypes);
                MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectZoomSegments(ref _zoomSegments);
                MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectZoomDirections(ref _zoomDirections);
                MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectZoomDepths(ref _zoomDepths);

                // These defaults are set before the handlers are attached, so they do not apply
                // the effect while PreviewView may still be unset.
                Slider_Type.Value = 0;
                Slider_Strata.Value = 2;
                Slider_ZoomTools.Value = 0;

                RegisterEventHandlers();
            }
        }

        private void RegisterEventHandlers()
        {
            Slider_Type.ValueChanged += Slider_Type_ValueChanged;
            Slider_Strata.ValueChanged += Slider_Strata_ValueChanged;
            Slider_ZoomTools.ValueChanged += Slider_ZoomTools_ValueChanged;
        }

        private void UnregisterEventHandlers()
        {
            Slider_Type.ValueChanged -= Slider_Type_ValueChanged;
            Slider_Strata.ValueChanged -= Slider_Strata_ValueChanged;
            Slider_ZoomTools.ValueChanged -= Slider_ZoomTools_ValueChanged;
        }
        #endregion

        #region Events
        public delegate void OnSpecialEffectChanged();

        /// <summary>
        /// ApplySpecialEffect invokes this directly, so a subscriber must be attached before any
        /// control changes.
        /// </summary>
        public event OnSpecialEffectChanged SpecialEffectChanged;

        private void Slider_Type_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        private void Slider_Strata_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        private void Slider_ZoomTools_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }
        #endregion

        #region Zoom Special Effect Interface
        /// <summary>
        /// Set Zoom Special Effect
        /// </summary>
        public void ApplySpecialEffect()
        {
            CustomSpecialEffectVarDesc type = _zoomTypes[(int)Slider_Type.Value];
            CustomSpecialEffectVarDesc strata = _zoomSegments[(int)Slider_Strata.Value];
            // Maps the knob angle to a sector: with 8 directions, 100 degrees gives
            // (int)(100*8/360.0) = 2. An angle of 360 would give an index equal to Count, so the
            // angle must stay below 360.
            CustomSpecialEffectVarDesc direction = _zoomDirections[(int)(Knob.Angle * _zoomDirections.Count / 360.0f)];
            CustomSpecialEffectVarDesc depth = _zoomDepths[(int)Slider_ZoomTools.Value];
            PreviewView.CustomizeSpecialEffectController.ApplyCustomSpecialEffectZoom(type, strata, direction, depth);

            // Raised only after the controller has received the new settings.
            SpecialEffectChanged.Invoke();
        }

        /// <summary>
        /// Set Zoom Special Effect UI
        /// </summary>
        public void SetSpecialEffect(MonetData.ObjectProperty.PropertyStruct.CustomSpecialEffect sepcialEffect)
        {
            CustomSpecialEffectVarDesc type = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc segment = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc direction = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc depth = new CustomSpecialEffectVarDesc();
            MonetEngine.Controller.CustomizeSpecialEffectController.TransferToZoomDesc(sepcialEffect, ref type, ref segment, ref direction, ref depth);

            // With the slider handlers detached, these assignments do not each re-apply the
            // effect.
            UnregisterEventHandlers();
            Slider_Type.Value = type.IdentifyID;
            Slider_Strata.Value = segment.IdentifyID;
            // Inverse of the sector mapping: with 8 directions, ID 3 gives 3*360/8 = 135 degrees,
            // the start of sector 3, which maps back to index 3.
            Knob.Angle = direction.IdentifyID * 360 / _zoomDirections.Count;
            Slider_ZoomTools.Value = depth.IdentifyID;
            RegisterEventHandlers();
        }
        #endregion

        #region UI Handler
        /// <summary>
        /// This handler is not part of RegisterEventHandlers or UnregisterEventHandlers, so
        /// SetSpecialEffect does not detach it.
        /// </summary>
        private void KnobControl_DialFinished(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }
        #endregion
    }
}
