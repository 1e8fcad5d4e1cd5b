/*
 * Edits a shadow special effect through a check button, two sliders and a dial knob. The
 * constructor loads four option lists from the static controller, and each control's position is
 * an index into one of them. ApplySpecialEffect turns the controls into list entries, applies them
 * through PreviewView's controller and raises SpecialEffectChanged. PreviewView and a subscriber
 * therefore need to be in place before any control changes. SetSpecialEffect does the reverse,
 * turning a stored effect into control positions with the handlers detached.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using MonetEngine;
using MonetData.Struct;

namespace PAShell.Feature.SpecialEffect
{
    /// <summary>
    /// SPEffectShadow.xaml 的交互逻辑
    /// </summary>
    public partial class SPEffectShadow : UserControl
    {
        #region 
        /// <summary>
        /// Parameterless notice that ApplySpecialEffect has pushed new values to the preview.
        /// </summary>
        public delegate void OnSpecialEffectChanged();
        public event OnSpecialEffectChanged SpecialEffectChanged;
        
        public MonetPreviewView PreviewView { get; set; }
        #endregion

        #region 变量定义
        /// <summary>
        /// Filled once by the constructor; the positions of the button, sliders and knob select
        /// entries from these lists.
        /// </summary>
        private List<CustomSpecialEffectVarDesc> _shadowTypes = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _shadowShades = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _shadowOclocks = new List<CustomSpecialEffectVarDesc>();
        private List<CustomSpecialEffectVarDesc> _shadowLengths = new List<CustomSpecialEffectVarDesc>();
        #endregion

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public SPEffectShadow()
        {
            InitializeComponent();
            // In the designer the engine is not called and the lists stay empty.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;
            MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectShadowTypes(ref _shadowTypes);
            MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectShadowShades(ref _shadowShades);
            MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectShadowOClocks(ref _shadowOclocks);
            MonetEngine.Controller.CustomizeSpecialEffectController.GetCustomSpecialEffectShadowLengths(ref _shadowLengths);

            // Defaults are set before the handlers are attached, so they apply no effect while
            // PreviewView is still unset.
            Slider_Shades.Value = 2;
            Slider_ShadowTools.Value = 0;
            Button_Type.IsChecked = false;
            RegisterEventHandlers();                      
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        private void RegisterEventHandlers()
        {
            this.Slider_Shades.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_Shades_ValueChanged);
            this.Slider_ShadowTools.ValueChanged += new RoutedPropertyChangedEventHandler<double>(Slider_ShadowTools_ValueChanged);
            this.Button_Type.Click += new RoutedEventHandler(Button_Type_Click);
        }

        private void UnregisterEventHandlers()
        {
            this.Slider_Shades.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider_Shades_ValueChanged);
            this.Slider_ShadowTools.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(Slider_ShadowTools_ValueChanged);
            this.Button_Type.Click -= new RoutedEventHandler(Button_Type_Click);
            
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 图标按钮点击事件
        /// </summary>
        private void Button_Type_Click(object sender, RoutedEventArgs e)
        {
            ApplySpecialEffect();
        }

        /// <summary>
        /// Shades滑动条滑动事件
        /// </summary>
        private void Slider_Shades_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        /// <summary>
        /// tools滑动条滑动事件
        /// </summary>
        private void Slider_ShadowTools_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }

        /// <summary>
        /// knob滑动条碰撞结束事件
        /// </summary>
        private void Knob_DialFinished(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ApplySpecialEffect();
        }
        #endregion

        #region 效果函数
        /// <summary>
        /// 应用特效
        /// </summary>
        public void ApplySpecialEffect()
        {
            // Unchecked gives !false, which is index 1; checked gives index 0.
            CustomSpecialEffectVarDesc described = _shadowTypes[Convert.ToInt32(!(bool)Button_Type.IsChecked)];
            // Slider values are truncated to whole list indexes.
            CustomSpecialEffectVarDesc descShade = _shadowShades[(int)Slider_Shades.Value];

            // Maps the angle in degrees onto the clock entries: with 12 entries, an angle of 90
            // gives 90 * 12 / 360 = 3.
            int clockScale = (int)(Knob.Angle * _shadowOclocks.Count / 360);
            CustomSpecialEffectVarDesc descOclock = _shadowOclocks[clockScale];
            CustomSpecialEffectVarDesc descShadowLength = _shadowLengths[(int)Slider_ShadowTools.Value];
            PreviewView.CustomizeSpecialEffectController.ApplyCustomSpecialEffectShadow(described, descShade, descOclock, descShadowLength);

            SpecialEffectChanged();
        }

        public void SetSpecialEffect(MonetData.ObjectProperty.PropertyStruct.CustomSpecialEffect sepcialEffect)
        {
            CustomSpecialEffectVarDesc desc = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc descShade = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc descOclock = new CustomSpecialEffectVarDesc();
            CustomSpecialEffectVarDesc descLength = new CustomSpecialEffectVarDesc();

            MonetEngine.Controller.CustomizeSpecialEffectController.TransferToShadowDesc(sepcialEffect, ref desc, ref descShade, ref descOclock, ref descLength);

            // The handlers are detached so that setting the controls neither reapplies the effect
            // nor raises SpecialEffectChanged.
            this.UnregisterEventHandlers();
            // Inverse of the type mapping in ApplySpecialEffect: id 0 checks the button and any
            // other id unchecks it.
            this.Button_Type.IsChecked = Convert.ToBoolean(desc.IdentifyID == 0 ? 1 : 0);
            this.Slider_Shades.Value = descShade.IdentifyID;
            // Inverse of the angle mapping: id 3 with 12 entries gives 3 * 360 / 12 = 90 degrees.
            this.Knob.Angle = descOclock.IdentifyID * 360 / _shadowOclocks.Count;
            this.Slider_ShadowTools.Value = descLength.IdentifyID;
            RegisterEventHandlers();
        }
        #endregion
    }
}
