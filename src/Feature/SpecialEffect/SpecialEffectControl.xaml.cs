/*
 * Ties six effect pages to one preview and one CustomSpecialEffect. A page edit only raises
 * SpecialEffectChanged, which sets _changed; nothing is read back until CommitChange runs, and
 * only if _changed is set. SetPreviewControl must come before CommitChange or DoRevert can reach
 * the preview, since both skip the preview while _preview is null. Setting CustomSpecialEffect
 * refreshes the pages but neither changes the preview nor clears _changed.
 */
using System.Windows.Controls;
using MonetData.ObjectProperty.PropertyStruct;
using MonetEngine;

namespace PAShell.Feature.SpecialEffect
{
    /// <summary>
    /// Hosts the effect pages. Each page applies its effect to the preview view; CommitChange reads
    /// the effect back from the preview into CustomSpecialEffect and announces it, DoRevert puts
    /// the effect that was set back on the pages and the preview.
    /// </summary>
    public partial class SpecialEffectControl : UserControl
    {
        public delegate void OnSpecialEffectCommited(CustomSpecialEffect specialEffect);
        /// <summary>
        /// Static, so subscribers hear commits from every SpecialEffectControl instance.
        /// </summary>
        public static event OnSpecialEffectCommited SpecialEffectCommited;

        private CustomSpecialEffect _customSpecialEffect;
        private MonetPreviewView _preview;
        /// <summary>
        /// True from the first page edit until the next commit or revert.
        /// </summary>
        private bool _changed;

        public SpecialEffectControl()
        {
            InitializeComponent();
            _block.SpecialEffectChanged += OnPageChanged;
            _multiColor.SpecialEffectChanged += OnPageChanged;
            _shadow.SpecialEffectChanged += OnPageChanged;
            _strata.SpecialEffectChanged += OnPageChanged;
            _zoom.SpecialEffectChanged += OnPageChanged;
            _layers.SpecialEffectChanged += OnPageChanged;
        }

        public CustomSpecialEffect CustomSpecialEffect
        {
            get { return _customSpecialEffect; }
            set
            {
                _customSpecialEffect = value;
                ShowEffect();
            }
        }

        public void SetPreviewControl(MonetPreviewView preview)
        {
            _preview = preview;
            _block.PreviewView = preview;
            _multiColor.PreviewView = preview;
            _shadow.PreviewView = preview;
            _strata.PreviewView = preview;
            _zoom.PreviewView = preview;
            _layers.PreviewView = preview;
        }

        public void CommitChange()
        {
            // Nothing is read back when no page changed since the last commit or revert, or when
            // no preview is set.
            if (!_changed || _preview == null) return;
            // Passed by ref, so the field may refer to a different object afterwards; the null
            // check below tests whatever it then holds.
            _preview.CustomizeSpecialEffectController.LoadCustomSpecialEffectData(ref _customSpecialEffect);
            _changed = false;
            if (SpecialEffectCommited != null && _customSpecialEffect != null)
            {
                SpecialEffectCommited(_customSpecialEffect);
            }
        }

        public void DoRevert()
        {
            if (_customSpecialEffect != null)
            {
                ShowEffect();
                if (_preview != null) _preview.CustomizeSpecialEffectController.ApplyCustomSpecialEffectData(_customSpecialEffect);
            }
            // Cleared even when no effect is stored, so a later CommitChange does nothing until a
            // page changes again.
            _changed = false;
        }

        private void ShowEffect()
        {
            if (_customSpecialEffect == null) return;
            _block.SetSpecialEffect(_customSpecialEffect);
            _multiColor.SetSpecialEffect(_customSpecialEffect);
            _shadow.SetSpecialEffect(_customSpecialEffect);
            _strata.SetSpecialEffect(_customSpecialEffect);
            _zoom.SetSpecialEffect(_customSpecialEffect);
            _layers.SetSpecialEffect(_customSpecialEffect);
        }

        private void OnPageChanged()
        {
            _changed = true;
        }
    }
}
