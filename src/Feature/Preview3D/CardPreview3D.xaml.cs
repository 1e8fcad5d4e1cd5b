/*
 * Shows a folding card as two thin 3D panels in a Viewport3D and turns one of them, through the
 * rotation rtFirst, about a hinge axis. Changes to CardType, FaceWidth or FaceHeight rebuild both
 * panel meshes and the camera framing, and both use the same size from GetPanelSize. Changes to
 * Face1–Face4 merge image pairs into one texture per panel through CombineFace, then reapply both
 * materials. Mouse enter, mouse leave and a click on the hinged panel drive a small state machine
 * held in _state and _destin. Each handler starts a keyed animation resource, and da_Completed
 * commits _destin into _state and raises StateChanged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;

namespace PAShell.Feature.Preview3D
{
    /// <summary>
    /// CardPreview3D.xaml 的交互逻辑
    /// </summary>
    public partial class CardPreview3D
    {
        /// <summary>
        /// Length in 3D units of the panel's constrained side: the height of a tall card or the
        /// width of a wide one. The other side is scaled from the face aspect ratio.
        /// </summary>
        private static readonly double CardSizeLimit = 150.0;
        /// <summary>
        /// Extra distance added to every computed camera depth, so the card keeps a margin inside
        /// the view.
        /// </summary>
        private static readonly double SafeHeight = 20.0;
        /// <summary>
        /// Depth along z of each panel: the second panel spans z from -PanelThickness to 0 and the
        /// first panel spans 0 to PanelThickness.
        /// </summary>
        private static readonly double PanelThickness = 1.0;

        /// <summary>
        /// Twelve triangles, two per box side, over the eight corners laid out in RecreateMesh.
        /// Indices 0–3 run round the lower edge and 4–7 round the upper edge in the same order, so
        /// 0,1,5,4 is the front side and 3,2,6,7 the back side that carry the face images.
        /// </summary>
        private static readonly Int32Collection CubeTriangleIndices = new Int32Collection(36)
        {
            0, 1, 5, 0, 5, 4,
            1, 2, 6, 1, 6, 5,
            4, 5, 6, 4, 6, 7,
            3, 2, 1, 3, 1, 0,
            0, 7, 3, 0, 4, 7,
            2, 7, 6, 2, 3, 7
        };

        // 贴图每个点的坐标
        private static readonly PointCollection TallTextureCoordinates = new PointCollection(8)
        {
            new System.Windows.Point(0,1), new System.Windows.Point(0.5,1), new System.Windows.Point(0.5,1), new System.Windows.Point(1,1),
            new System.Windows.Point(0,0), new System.Windows.Point(0.5,0), new System.Windows.Point(0.5,0), new System.Windows.Point(1,0)
        };
        /// <summary>
        /// For a wide card the combined texture holds one face on top and its partner below. The
        /// front side (0,1,5,4) maps to v from 0 to 0.5, the upper half. The back side (3,2,6,7)
        /// maps to v from 0.5 to 1 with the panel's top edge at v 1, so the lower half is flipped
        /// vertically, matching a turn about the x axis.
        /// </summary>
        private static readonly PointCollection WideTextureCoordinates = new PointCollection(8)
        {
            new System.Windows.Point(0,0.5), new System.Windows.Point(1,0.5), new System.Windows.Point(1,0.5), new System.Windows.Point(0,0.5),
            new System.Windows.Point(0,0), new System.Windows.Point(1,0), new System.Windows.Point(1,1), new System.Windows.Point(0,1)
        };

        /// <summary>
        /// Rebuilt as a pair by RecreateMesh, with _panelFirst at z ≥ 0 and _panelSecond at z ≤ 0,
        /// so the two panels meet face to face at z = 0.
        /// </summary>
        private MeshGeometry3D _panelFirst;     // 正面那个面板，8个点
        private MeshGeometry3D _panelSecond;    // 背面那个面板，8个点

        // 完整的贴图
        private ImageSource _FirstTexture;  // 正面
        /// <summary>
        /// _FirstTexture is built from Face1 and Face2, _SecondTexture from Face3 and Face4. Each
        /// keeps its last value until both of its faces are non-null again.
        /// </summary>
        private ImageSource _SecondTexture; // 背面

        public CardPreview3D()
        {
            InitializeComponent();
        }

        #region 外部接口
        /// <summary>
        /// Changing CardType rebuilds meshes and camera and resets _state to Closed but does not
        /// rebuild textures, so the texture layout follows the CardType in effect when a face was
        /// last set.
        /// </summary>
        public static readonly DependencyProperty CardTypeProperty = DependencyProperty.Register("CardType",
            typeof(CardType), typeof(CardPreview3D), new FrameworkPropertyMetadata(CardType.Unknown,
                FrameworkPropertyMetadataOptions.AffectsRender, CardTypePropertyChangedCallback));

        /// <summary>
        /// Only the ratio of FaceWidth to FaceHeight shapes the mesh, because GetPanelSize rescales
        /// the panel to CardSizeLimit. A value of 0, NaN or infinity leaves the previous mesh and
        /// camera in place.
        /// </summary>
        public static readonly DependencyProperty FaceWidthProperty = DependencyProperty.Register("FaceWidth",
            typeof(double), typeof(CardPreview3D), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, FaceWidthPropertyChangedCallback));

        public static readonly DependencyProperty FaceHeightProperty = DependencyProperty.Register("FaceHeight",
            typeof(double), typeof(CardPreview3D), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender, FaceHeightPropertyChangedCallback));

        /// <summary>
        /// Face1 and Face2 become the two halves of _FirstTexture, and Face3 and Face4 the two
        /// halves of _SecondTexture. Each callback pairs the new value with the current value of
        /// its partner.
        /// </summary>
        public static readonly DependencyProperty Face1Property = DependencyProperty.Register("Face1",
            typeof(ImageSource), typeof(CardPreview3D), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, Face1PropertyChangedCallback));

        public static readonly DependencyProperty Face2Property = DependencyProperty.Register("Face2",
            typeof(ImageSource), typeof( CardPreview3D), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, Face2PropertyChangedCallback));

        public static readonly DependencyProperty Face3Property = DependencyProperty.Register("Face3",
            typeof(ImageSource), typeof( CardPreview3D), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, Face3PropertyChangedCallback));

        public static readonly DependencyProperty Face4Property = DependencyProperty.Register("Face4",
            typeof(ImageSource), typeof( CardPreview3D), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender, Face4PropertyChangedCallback));

        public CardType CardType
        {
            get { return (CardType)GetValue(CardTypeProperty); }
            set { SetValue(CardTypeProperty, value); }
        }
        public double FaceWidth
        {
            get { return (double)GetValue(FaceWidthProperty); }
            set { SetValue(FaceWidthProperty, value); }
        }
        public double FaceHeight
        {
            get { return (double)GetValue(FaceHeightProperty); }
            set { SetValue(FaceHeightProperty, value); }
        }
        public ImageSource Face1
        {
            get { return GetValue(Face1Property) as ImageSource; }
            set { SetValue(Face1Property, value); }
        }
        public ImageSource Face2
        {
            get { return GetValue(Face2Property) as ImageSource; }
            set { SetValue(Face2Property, value); }
        }
        public ImageSource Face3
        {
            get { return GetValue(Face3Property) as ImageSource; }
            set { SetValue(Face3Property, value); }
        }
        public ImageSource Face4
        {
            get { return GetValue(Face4Property) as ImageSource; }
            set { SetValue(Face4Property, value); }
        }

        /// <summary>
        /// Backing delegate for StateChanged, raised only from da_Completed when a pending
        /// destination is committed.
        /// </summary>
        private EventHandler _stateChanged;
        public event EventHandler StateChanged
        {
            add { _stateChanged += value; }
            remove { _stateChanged -= value; }
        }
        /// <summary>
        /// Can return Animating or FullOpenAnimating while a transition runs; the settled state is
        /// known once StateChanged fires.
        /// </summary>
        public CardAniState GetState()
        {
            return _state;
        }
        /// <summary>
        /// From Closed or Opened, or a hover animation heading to either, starts aniFullOpen on the
        /// rotation and aniFullOpenCamera on the camera. From FullOpened, or an animation heading
        /// there, starts the close pair. Both set _state to FullOpenAnimating, which no switch here
        /// or in the hover handlers handles, so clicks and hovers do nothing until da_Completed
        /// settles the state.
        /// </summary>
        public void OpenCloseCard()
        {
            string ani = "";
            string ani2 = "";

            switch (_state)
            {
                case CardAniState.Opened:
                case CardAniState.Closed:
                    ani = "aniFullOpen";
                    ani2 = "aniFullOpenCamera";
                    _state = CardAniState.FullOpenAnimating;
                    _destin = CardAniState.FullOpened;
                    break;
                case CardAniState.FullOpened:
                    ani = "aniClose";
                    ani2 = "aniCloseCamera";
                    _state = CardAniState.FullOpenAnimating;
                    _destin = CardAniState.Closed;
                    break;
                case CardAniState.Animating:
                    switch (_destin)
                    {
                        case CardAniState.Opened:
                        case CardAniState.Closed:
                            ani = "aniFullOpen";
                            ani2 = "aniFullOpenCamera";
                            _state = CardAniState.FullOpenAnimating;
                            _destin = CardAniState.FullOpened;
                            break;
                        case CardAniState.FullOpened:
                            ani = "aniClose";
                            ani2 = "aniCloseCamera";
                            _state = CardAniState.FullOpenAnimating;
                            _destin = CardAniState.Closed;
                            break;
                    }
                    break;
            }

            // BeginAnimation replaces whatever animation is running on the angle, so a click
            // during a hover transition takes over from it.
            if (!string.IsNullOrEmpty(ani))
            {
                DoubleAnimation da = FindResource(ani) as DoubleAnimation;
                rtFirst.BeginAnimation(AxisAngleRotation3D.AngleProperty, da);
            }
            if (!string.IsNullOrEmpty(ani2))
            {
                // The To point of this animation was written by ResetCameraPos for the current
                // card type and size.
                Point3DAnimation pa = FindResource(ani2) as Point3DAnimation;
                camera.BeginAnimation(PerspectiveCamera.PositionProperty, pa);
            }
        }

        /// <summary>
        /// Mesh is rebuilt before the camera is framed; both read the same panel size, so the
        /// camera always matches the geometry just built.
        /// </summary>
        private static void CardTypePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CardPreview3D cp = d as CardPreview3D;
            CardType ct = (CardType)e.NewValue;
            cp.RecreateMesh(ct, cp.FaceWidth, cp.FaceHeight);  // 根据卡片类型新建面部模型
            cp._state = CardAniState.Closed;    // 重置状态
            cp.ResetCameraPos(ct, cp.FaceWidth, cp.FaceHeight);  // 重置摄像机位置
        }

        /// <summary>
        /// Both calls return false and change nothing while the other dimension is still 0, its
        /// default. The mesh appears only once width, height and a known card type are all set.
        /// </summary>
        private static void FaceWidthPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CardPreview3D cp = d as CardPreview3D;
            double width = (double)e.NewValue;
            cp.RecreateMesh(cp.CardType, width, cp.FaceHeight);  // 根据卡片宽度新建面部模型
            cp.ResetCameraPos(cp.CardType, width, cp.FaceHeight);  // 重置摄像机位置
        }

        private static void FaceHeightPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CardPreview3D cp = d as CardPreview3D;
            double height = (double)e.NewValue;
            cp.RecreateMesh(cp.CardType, cp.FaceWidth, height);  // 根据卡片高度新建面部模型
            cp.ResetCameraPos(cp.CardType, cp.FaceWidth, height);  // 重置摄像机位置
        }

        /// <summary>
        /// CombineFace returns false while either Face1 or Face2 is null, so nothing changes until
        /// both exist. The result replaces _FirstTexture, and both materials are reapplied.
        /// </summary>
        private static void Face1PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CardPreview3D cp = d as CardPreview3D;
            ImageSource face = e.NewValue as ImageSource;
            ImageSource img = null;
            if (cp.CombineFace(cp.CardType, face, cp.Face2, out img))   // 根据卡片类型合并面部贴图
            {
                cp._FirstTexture = img;         // 缓存贴图
                cp.ResetTexture();              // 重置贴图
            }
        }

        /// <summary>
        /// Face2 fills the second cell of the same combined image as Face1, so it also writes
        /// _FirstTexture.
        /// </summary>
        private static void Face2PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CardPreview3D cp = d as CardPreview3D;
            ImageSource face = e.NewValue as ImageSource;
            ImageSource img = null;
            if (cp.CombineFace(cp.CardType, cp.Face1, face, out img))   // 根据卡片类型合并面部贴图
            {
                cp._FirstTexture = img;         // 缓存贴图
                cp.ResetTexture();              // 重置贴图
            }
        }

        /// <summary>
        /// Face3 and Face4 build _SecondTexture the same way Face1 and Face2 build _FirstTexture.
        /// </summary>
        private static void Face3PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CardPreview3D cp = d as CardPreview3D;
            ImageSource face = e.NewValue as ImageSource;
            ImageSource img = null;
            if (cp.CombineFace(cp.CardType, face, cp.Face4, out img))   // 根据卡片类型合并面部贴图
            {
                cp._SecondTexture = img;         // 缓存贴图
                cp.ResetTexture();               // 重置贴图
            }
        }

        private static void Face4PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CardPreview3D cp = d as CardPreview3D;
            ImageSource face = e.NewValue as ImageSource;
            ImageSource img = null;
            if (cp.CombineFace(cp.CardType, cp.Face3, face, out img))   // 根据卡片类型合并面部贴图
            {
                cp._SecondTexture = img;         // 缓存贴图
                cp.ResetTexture();               // 重置贴图
            }
        }
        #endregion 外部接口

        #region 事件
        /// <summary>
        /// Only a click whose nearest hit is the visual named left toggles the full open; clicks
        /// elsewhere in the viewport are ignored.
        /// </summary>
        private void Viewport3D_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point p = e.GetPosition(view);
            if (LeftHitTest(view, p, left))
            {
                OpenCloseCard();
            }
        }
        /// <summary>
        /// Hovering starts the partial open: from Closed, or while an animation is heading to
        /// Closed, aniOpen turns the rotation toward Opened. FullOpened and FullOpenAnimating are
        /// left alone, so hovering never disturbs a fully open card.
        /// </summary>
        private void view_MouseEnter(object sender, MouseEventArgs e)
        {
            string ani = "";
            switch (_state)
            {
                case CardAniState.Closed:
                    ani = "aniOpen";
                    _state = CardAniState.Animating;
                    _destin = CardAniState.Opened;
                    break;
                case CardAniState.Animating:
                    switch (_destin)
                    {
                        case CardAniState.Closed:
                            ani = "aniOpen";
                            _destin = CardAniState.Opened;
                            break;
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(ani))
            {
                DoubleAnimation da = FindResource(ani) as DoubleAnimation;
                rtFirst.BeginAnimation(AxisAngleRotation3D.AngleProperty, da);
            }
        }

        /// <summary>
        /// Mirror of view_MouseEnter: leaving turns an Opened card, or one still opening, back
        /// toward Closed, while a fully open card stays open after the pointer leaves.
        /// </summary>
        private void view_MouseLeave(object sender, MouseEventArgs e)
        {
            string ani = "";
            switch (_state)
            {
                case CardAniState.Opened:
                    ani = "aniClose";
                    _state = CardAniState.Animating;
                    _destin = CardAniState.Closed;
                    break;
                case CardAniState.Animating:
                    switch (_destin)
                    {
                        case CardAniState.Opened:
                            ani = "aniClose";
                            _destin = CardAniState.Closed;
                            break;
                    }
                    break;
            }
            if (!string.IsNullOrEmpty(ani))
            {
                DoubleAnimation da = FindResource(ani) as DoubleAnimation;
                rtFirst.BeginAnimation(AxisAngleRotation3D.AngleProperty, da);
            }
        }

        /// <summary>
        /// Commits the pending destination once the running animation ends. A _destin of Unknown
        /// means nothing is pending, so any later completion leaves _state alone and raises no
        /// event.
        /// </summary>
        private void da_Completed(object sender, EventArgs e)
        {
            if (CardAniState.Unknown != _destin)
            {
                _state = _destin; // 记录当前状态
                _destin = CardAniState.Unknown; // 重置目的状态

                // 通知外界状态变更
                if (_stateChanged != null)
                {
                    _stateChanged(this, new EventArgs());
                }
            }
        }
        #endregion 事件

        /// <summary>
        /// _state is the settled or in-progress state, and _destin is the state the running
        /// animation will reach, or Unknown once it has been committed.
        /// </summary>
        private CardAniState _destin;
        private CardAniState _state;
        #region 3d方法
        /// <summary>
        /// Maps the face size onto a panel whose constrained side is CardSizeLimit. Example: a tall
        /// card with FaceWidth 200 and FaceHeight 300 gives 150 × 200 / 300 = 100 by 150, and a
        /// wide card of 300 by 200 gives 150 by 100. An Unknown type, or a width or height that is
        /// 0, NaN or infinite, yields Size.Empty and false, and callers then change nothing.
        /// </summary>
        private bool GetPanelSize(CardType ct, double width, double height, out System.Windows.Size size)
        {
            if (CardType.Unknown == ct || double.IsNaN(width) || double.IsInfinity(width) || 0 == width ||
                double.IsNaN(height) || double.IsInfinity(height) || 0 == height)
            {
                size = System.Windows.Size.Empty;
                return false;
            }

            double pw = double.NaN, ph = double.NaN;
            switch (ct)
            {
                case CardType.HalffoldTall:
                      pw = CardSizeLimit * width / height;
                      ph = CardSizeLimit;
                      break;
                case CardType.HalffoldWide:
                      pw = CardSizeLimit;
                      ph = CardSizeLimit * height / width;
                      break;
                // For any other card type both sides stay NaN.
                default:
                    break;
            }
            size = new System.Windows.Size(pw, ph);
            return true;
        }
        /// <summary>
        /// Frames the closed card and writes the targets of the full-open and close camera
        /// animations. Each depth is half the larger extent divided by tan(FieldOfView / 2), plus
        /// SafeHeight, so that extent fits the view. Example with FieldOfView 90, so tana = 1: a
        /// tall 100 × 150 panel gives depth01 = 150 / 2 + 20 = 95 and depth02 = max(200, 150) / 2 +
        /// 20 = 120.
        /// </summary>
        private bool ResetCameraPos(CardType ct, double width, double height)
        {
            System.Windows.Size ps;
            if(!GetPanelSize(ct, width, height, out ps))
            {
                return false;
            }

            // 摄像机属性
            double tana = Math.Tan(camera.FieldOfView * Math.PI / 180.0 / 2.0);

            // 记录摄像机坐标
            double depth01, depth02;    // 卡片未打开时，摄像机到卡片的距离；卡片全打开时，摄像机到卡片的距离
            // Tall cards turn about the y axis. The full-open target centres on x = 0 and fits
            // twice the panel width, the span of both panels laid flat on either side of the hinge
            // edge.
            switch (ct)
            {
                case CardType.HalffoldTall:
                    depth01 = Math.Max(ps.Width, ps.Height) / 2.0 / tana + SafeHeight;
                    depth02 = Math.Max(ps.Width * 2.0, ps.Height) / 2.0 / tana + SafeHeight;
                    camera.Position = new Point3D(ps.Width / 2.0, ps.Height / 2.0, depth01);

                    // 主体要转的角度
                    rtFirst.Axis = new Vector3D(0.0d, 1.0d, 0.0d);

                    // 全打开和关闭动画
                    Point3DAnimation ani02 = FindResource("aniFullOpenCamera") as Point3DAnimation;
                    ani02.To = new Point3D(0.0d, ps.Height / 2.0, depth02);
                    Point3DAnimation ani03 = FindResource("aniCloseCamera") as Point3DAnimation;
                    ani03.To = new Point3D(ps.Width / 2.0, ps.Height / 2.0, depth01);
                    break;
                // Wide cards hang below y = 0 and turn about the x axis. The closed camera centres
                // on y = -Height / 2, and the full-open target centres on y = 0 and fits twice the
                // height.
                case CardType.HalffoldWide:
                    depth01 = Math.Max(ps.Width, ps.Height) / 2.0 / tana + SafeHeight;
                    depth02 = Math.Max(ps.Width, ps.Height * 2.0) / 2.0 / tana + SafeHeight;
                    camera.Position = new Point3D(ps.Width / 2.0, -ps.Height / 2.0, depth01);

                    // 主体要转的角度
                    rtFirst.Axis = new Vector3D(1.0d, 0.0d, 0.0d);

                    // 全打开和关闭动画
                    Point3DAnimation ani06 = FindResource("aniFullOpenCamera") as Point3DAnimation;
                    ani06.To = new Point3D(ps.Width / 2.0, 0.0d, depth02);
                    Point3DAnimation ani07 = FindResource("aniCloseCamera") as Point3DAnimation;
                    ani07.To = new Point3D(ps.Width / 2.0, -ps.Height / 2.0, depth01);
                    break;
                default:
                    break;
            }

            return true;
        }
        /// <summary>
        /// Builds two boxes of the panel size, sharing CubeTriangleIndices and the texture layout
        /// for the card type, and assigns them to geoFirst and geoSecond. New MeshGeometry3D
        /// objects replace the old ones instead of editing them in place.
        /// </summary>
        private bool RecreateMesh(CardType ct, double width, double height)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return false;   // 除非不是设计器环境，否则一律不创建
            }

            System.Windows.Size ps;
            if (!GetPanelSize(ct, width, height, out ps))
            {
                return false;
            }

            switch (ct)
            {
                // Tall panels run from the origin to (Width, Height) with the hinge edge on x = 0.
                // With TallTextureCoordinates the front side shows u from 0 to 0.5, the left half
                // of the combined image. The back side shows the right half with u running from 1
                // at x = 0 to 0.5, mirrored so it reads correctly from behind.
                case CardType.HalffoldTall:
                    double ptw = ps.Width;
                    double pth = ps.Height;
                    _panelSecond = new MeshGeometry3D();
                    _panelSecond.Positions = new Point3DCollection(8);
                    _panelSecond.Positions.Add(new Point3D(0, 0, 0));
                    _panelSecond.Positions.Add(new Point3D(ptw, 0, 0));
                    _panelSecond.Positions.Add(new Point3D(ptw, 0, -PanelThickness));
                    _panelSecond.Positions.Add(new Point3D(0, 0, -PanelThickness));
                    _panelSecond.Positions.Add(new Point3D(0, pth, 0));
                    _panelSecond.Positions.Add(new Point3D(ptw, pth, 0));
                    _panelSecond.Positions.Add(new Point3D(ptw, pth, -PanelThickness));
                    _panelSecond.Positions.Add(new Point3D(0, pth, -PanelThickness));
                    _panelSecond.TriangleIndices = CubeTriangleIndices;
                    _panelSecond.TextureCoordinates = TallTextureCoordinates;
                    geoSecond.Geometry = _panelSecond;

                    _panelFirst = new MeshGeometry3D();
                    _panelFirst.Positions = new Point3DCollection(8);
                    _panelFirst.Positions.Add(new Point3D(0, 0, PanelThickness));
                    _panelFirst.Positions.Add(new Point3D(ptw, 0, PanelThickness));
                    _panelFirst.Positions.Add(new Point3D(ptw, 0, 0));
                    _panelFirst.Positions.Add(new Point3D(0, 0, 0));
                    _panelFirst.Positions.Add(new Point3D(0, pth, PanelThickness));
                    _panelFirst.Positions.Add(new Point3D(ptw, pth, PanelThickness));
                    _panelFirst.Positions.Add(new Point3D(ptw, pth, 0));
                    _panelFirst.Positions.Add(new Point3D(0, pth, 0));
                    _panelFirst.TriangleIndices = CubeTriangleIndices;
                    _panelFirst.TextureCoordinates = TallTextureCoordinates;
                    geoFirst.Geometry = _panelFirst;
                    break;
                // Wide panels hang from y = 0 down to -Height with the hinge edge on y = 0,
                // matching the x-axis rotation set in ResetCameraPos.
                case CardType.HalffoldWide:
                    double pwd = ps.Width;
                    double phd = ps.Height;
                    _panelSecond = new MeshGeometry3D();
                    _panelSecond.Positions = new Point3DCollection(8);
                    _panelSecond.Positions.Add(new Point3D(0, -phd, 0));
                    _panelSecond.Positions.Add(new Point3D(pwd, -phd, 0));
                    _panelSecond.Positions.Add(new Point3D(pwd, -phd, -PanelThickness));
                    _panelSecond.Positions.Add(new Point3D(0, -phd, -PanelThickness));
                    _panelSecond.Positions.Add(new Point3D(0, 0, 0));
                    _panelSecond.Positions.Add(new Point3D(pwd, 0, 0));
                    _panelSecond.Positions.Add(new Point3D(pwd, 0, -PanelThickness));
                    _panelSecond.Positions.Add(new Point3D(0, 0, -PanelThickness));
                    _panelSecond.TriangleIndices = CubeTriangleIndices;
                    _panelSecond.TextureCoordinates = WideTextureCoordinates;
                    geoSecond.Geometry = _panelSecond;

                    _panelFirst = new MeshGeometry3D();
                    _panelFirst.Positions = new Point3DCollection(8);
                    _panelFirst.Positions.Add(new Point3D(0, -phd, PanelThickness));
                    _panelFirst.Positions.Add(new Point3D(pwd, -phd, PanelThickness));
                    _panelFirst.Positions.Add(new Point3D(pwd, -phd, 0));
                    _panelFirst.Positions.Add(new Point3D(0, -phd, 0));
                    _panelFirst.Positions.Add(new Point3D(0, 0, PanelThickness));
                    _panelFirst.Positions.Add(new Point3D(pwd, 0, PanelThickness));
                    _panelFirst.Positions.Add(new Point3D(pwd, 0, 0));
                    _panelFirst.Positions.Add(new Point3D(0, 0, 0));
                    _panelFirst.TriangleIndices = CubeTriangleIndices;
                    _panelFirst.TextureCoordinates = WideTextureCoordinates;
                    geoFirst.Geometry = _panelFirst;
                    break;
                default:
                    break;
            }
            return true;
        }
        /// <summary>
        /// Reapplies both materials from the cached textures even when only one changed. A texture
        /// that is still null yields a brush with no image source.
        /// </summary>
        private bool ResetTexture()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return false;   // 除非不是设计器环境，否则一律不创建
            }

            // 每次都要创建新的图形刷
            DiffuseMaterial dm1 = new DiffuseMaterial(new ImageBrush(_FirstTexture));
            geoFirst.Material = dm1;
            DiffuseMaterial dm2 = new DiffuseMaterial(new ImageBrush(_SecondTexture));
            geoSecond.Material = dm2;

            return true;
        }
        /// <summary>
        /// Lays the two faces side by side for a tall card or stacked for a wide card in a
        /// UniformGrid, then renders the grid to a 96 DPI bitmap. Example: two 400 × 600 tall faces
        /// give an 800 × 600 bitmap in two columns, and two 600 × 400 wide faces give 600 × 800 in
        /// two rows. With Stretch.Fill, faces of unequal size are each stretched into equal cells.
        /// </summary>
        private bool CombineFace(CardType ct, ImageSource img1, ImageSource img2, out ImageSource img3)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                img3 = null;
                return false;   // 除非不是设计器环境，否则一律不创建
            }

            img3 = null;
            if (null == img1 || null == img2)
            {
                return false; // 都不完全不创建
            }

            // 将面1和面2合并成一张完整贴图
            UniformGrid um = new UniformGrid();
            double imgWidth = 0.0;
            double imgHeight = 0.0;
            switch (ct)
            {
                case CardType.HalffoldTall:
                    imgWidth = img1.Width + img2.Width;
                    imgHeight = img1.Height;
                    um.Columns = 2;
                    break;
                case CardType.HalffoldWide:
                    imgWidth = img1.Width;
                    imgHeight = img1.Height + img2.Height;
                    um.Rows = 2;
                    break;
            }

            // 创建组合摆放图片
            System.Windows.Controls.Image im1 = new System.Windows.Controls.Image();
            im1.Stretch = Stretch.Fill;
            im1.Source = img1;
            System.Windows.Controls.Image im2 = new System.Windows.Controls.Image();
            im2.Stretch = Stretch.Fill;
            im2.Source = img2;

            um.Children.Add(im1);
            um.Children.Add(im2);
            // The grid is never placed in a visual tree, so Measure and Arrange are called by hand
            // to give it a layout at the combined size before it is rendered.
            um.Measure(new System.Windows.Size(imgWidth, imgHeight));
            um.Arrange(new System.Windows.Rect(0.0, 0.0, imgWidth, imgHeight));
            um.UpdateLayout();

            // 将整张图渲染成一张位图
            RenderTargetBitmap rtb = new RenderTargetBitmap((int)imgWidth, (int)imgHeight, 96.0, 96.0, PixelFormats.Default);
            rtb.Render(um);
            img3 = rtb;
            return true;
        }
        #endregion 3d方法
        /// <summary>
        /// True only when the topmost visual under the point is exactly the given Visual3D; hits on
        /// any other visual return false.
        /// </summary>
        private bool LeftHitTest(Viewport3D viewport, System.Windows.Point point, Visual3D model)
        {
            HitTestResult hisRes = VisualTreeHelper.HitTest(viewport, point);
            return hisRes != null && hisRes.VisualHit == model;
        }
    }
}
