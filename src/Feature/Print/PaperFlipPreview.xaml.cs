/*
 * A WPF control that previews a sheet turning over inside a printer picture. The front and back
 * images are joined side by side into one bitmap, which becomes the material of the 3D element
 * geo. Feed chooses the printer picture and, together with Flip, the rotation axis of rt. Start
 * and Stop run or halt a storyboard taken from resources according to feed and computed flip.
 * Changing Flip or Feed stops any running storyboard, so Start has to be called again afterwards.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;


namespace PAShell.Feature.Print
{
	/// <summary>
    /// Interaction logic for PaperFlipPreview.xaml
    /// </summary>
    public partial class PaperFlipPreview : UserControl
    {
		//Public accessAble
		public static readonly DependencyProperty FlipProperty;
		public static readonly DependencyProperty FrontFaceProperty;	//ImageSource
        public static readonly DependencyProperty BackFaceProperty;		//ImageSource
        public static readonly DependencyProperty FeedProperty;			//PrinterFeed

		/// <summary>
		/// This 100×100 white drawing is the default for both faces. Changed callbacks don't run
		/// for a default value, so no texture is built until a face is assigned.
		/// </summary>
		private static ImageSource _Blank = new DrawingImage(
					new GeometryDrawing
					{
						Geometry = new RectangleGeometry(new Rect(0, 0, 100, 100)),
						Brush = Brushes.White,
						Pen = null,
					});

		public static ImageSource Blank
        {
            get { return PaperFlipPreview._Blank; }
        }

		//private
		private ImageSource _Texture = null;
		/// <summary>
		/// Set by CalcAnimationFlip from the requested Flip and the Feed. Start and ResetAniFlip
		/// read this field, not the Flip property.
		/// </summary>
		private Flip _flipAni = Flip.Invalid;

		/// <summary>
		/// While this is non-null, Start does nothing until Stop clears it.
		/// </summary>
		private Storyboard _runningSB = null;

		static PaperFlipPreview()
		{
            PaperFlipPreview.FlipProperty = DependencyProperty.Register("Flip", typeof(Flip), typeof(PaperFlipPreview),
                new PropertyMetadata(Flip.Invalid, new PropertyChangedCallback(PaperFlipPreview.FlipPropertyChangedCallback)));

            PaperFlipPreview.FrontFaceProperty = DependencyProperty.Register("FrontFace", typeof(ImageSource), typeof(PaperFlipPreview),
                new PropertyMetadata(PaperFlipPreview.Blank, new PropertyChangedCallback(PaperFlipPreview.FrontFacePropertyChangedCallback)));

            PaperFlipPreview.BackFaceProperty = DependencyProperty.Register("BackFace", typeof(ImageSource), typeof(PaperFlipPreview),
                new PropertyMetadata(PaperFlipPreview.Blank, new PropertyChangedCallback(PaperFlipPreview.BackFacePropertyChangedCallback)));

            PaperFlipPreview.FeedProperty = DependencyProperty.Register("Feed", typeof(PrinterFeed), typeof(PaperFlipPreview),
                new PropertyMetadata(PrinterFeed.Invalid, new PropertyChangedCallback(PaperFlipPreview.FeedPropertyChangedCallback)));
		}

		public PaperFlipPreview()
		{
			InitializeComponent();
		}

		//Interface
		public Flip Flip
		{
            get { return (Flip)(this.GetValue(PaperFlipPreview.FlipProperty)); }
            set { this.SetValue(PaperFlipPreview.FlipProperty, value); }
		}

		public ImageSource FrontFace
		{
			get
			{
                return (ImageSource)(this.GetValue(PaperFlipPreview.FrontFaceProperty));
			}
			set
			{
                this.SetValue(PaperFlipPreview.FrontFaceProperty, value);
			}
		}

		public ImageSource BackFace
		{
			get
			{
				return (ImageSource)(this.GetValue(PaperFlipPreview.BackFaceProperty));
			}
			set
			{
                this.SetValue(PaperFlipPreview.BackFaceProperty, value);
			}
		}

		public PrinterFeed Feed
		{
			get
			{
                return (PrinterFeed)(this.GetValue(PaperFlipPreview.FeedProperty));
			}
			set
			{
                this.SetValue(PaperFlipPreview.FeedProperty, value);
			}
		}

		public void Start()
		{
			if (this._runningSB == null)
			{
				string resKey = "";
				// Only the Front and Top feeds have storyboards; any other feed leaves resKey
				// empty and nothing starts. The NoFlip variant is used when the computed flip is
				// NoFlip, e.g. Top feed with a requested Both.
				switch (this.Feed)
				{
				case PrinterFeed.Front:
					resKey = (Flip.NoFlip == this._flipAni) ? "aniFrontNoFlip" : "aniFront";
					break;
				case PrinterFeed.Top:
					resKey = (Flip.NoFlip == this._flipAni) ? "aniTopNoFlip" : "aniTop";
					break;
				}
				if (!string.IsNullOrEmpty(resKey))
				{
					// FindResource searches this control and its ancestors and throws if the key
					// is absent.
					this._runningSB = this.FindResource(resKey) as Storyboard;
					this._runningSB.Begin();
				}
			}
		}

		public void Stop()
		{
			if (this._runningSB != null)
			{
				this._runningSB.Stop();
				this._runningSB = null;
			}
		}

		//Internal
		private static void FlipPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PaperFlipPreview ppp = d as PaperFlipPreview;
			Flip flip = (Flip)e.NewValue;
			// Recomputes _flipAni against the current Feed, then applies it to the rotation axis.
			ppp.CalcAnimationFlip(flip, ppp.Feed);
			ppp.ResetAniFlip(ppp._flipAni);
		}

		private void ResetAniFlip(Flip flip)
		{
			// Horizontal rotates about X, Vertical about Y and Both about Z. NoFlip and Invalid
			// leave the previous axis in place.
			switch (flip)
			{
			case Flip.Horizontal:
				this.rt.Axis = new System.Windows.Media.Media3D.Vector3D(1, 0, 0);
				break;
			case Flip.Vertical:
				this.rt.Axis = new System.Windows.Media.Media3D.Vector3D(0, 1, 0);
				break;
			case Flip.Both:
				this.rt.Axis = new System.Windows.Media.Media3D.Vector3D(0, 0, 1);
				break;
			case Flip.NoFlip:
				{
				}
				break;
			}
			// The running storyboard is stopped so it doesn't carry on with the old axis.
			if (null != this._runningSB)
			{
				this.Stop();
			}
		}

		private bool ResetTexture()
		{
			// Rebuilds the material from _Texture, the combined front and back bitmap.
			System.Windows.Media.Media3D.DiffuseMaterial dm = new System.Windows.Media.Media3D.DiffuseMaterial(new System.Windows.Media.ImageBrush(this._Texture));
			this.geo.Material = dm;
			return true;
		}

		private static void FrontFacePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PaperFlipPreview ppp = d as PaperFlipPreview;
			var front = e.NewValue as ImageSource;
			// The back is read from the property, so the texture combines the new front with the
			// current back.
			var back = ppp.BackFace;

			ImageSource img3 = null;
			if (ppp.CombineFace(front, back, out img3))
			{
				ppp._Texture = img3;
				ppp.ResetTexture();
			}
		}

		private static void BackFacePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            PaperFlipPreview ppp = d as PaperFlipPreview;
			var back = e.NewValue as ImageSource;
			var front = ppp.FrontFace;

			ImageSource img3 = null;
			if (ppp.CombineFace(front, back, out img3))
			{
				ppp._Texture = img3;
				ppp.ResetTexture();
			}
		}

		private bool CombineFace(ImageSource img1, ImageSource img2, out ImageSource img3)
		{
			img3 = null;
			// If either face is null, the texture is left unchanged and the previous material
			// stays.
			if ((null == img1) || (null == img2))
			{
				return false;
			}

			UniformGrid grid = new UniformGrid();
			// The output size is the two widths added, at the front's height. For example, a
			// 200×300 front and a 180×320 back give 380×300, and the two equal columns stretch
			// each image to 190×300.
			double destWidth = img1.Width + img2.Width;
			double destHeight = img1.Height;
			grid.Columns = 2;

			Image image1 = new Image { Stretch = Stretch.Fill, Source = img1, };
			Image image2 = new Image { Stretch = Stretch.Fill, Source = img2, };
			grid.Children.Add(image1);
			grid.Children.Add(image2);

			// The grid is not in the visual tree, so it is laid out here by hand; without this it
			// would render at zero size.
			grid.Measure(new Size(destWidth, destHeight));
			grid.Arrange(new Rect(0, 0, destWidth, destHeight));
			grid.UpdateLayout();

			// Sizes are truncated to int, and at 96 DPI one pixel equals one device-independent
			// unit.
			RenderTargetBitmap rtb = new RenderTargetBitmap((int)destWidth, (int)destHeight, 96, 96, PixelFormats.Default);
			rtb.Render(grid);

			img3 = rtb;

			return true;
		}

		private static void FeedPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PaperFlipPreview ppp = d as PaperFlipPreview;
			PrinterFeed feed = (PrinterFeed)e.NewValue;

			ImageSource img = null;
			// Front and Top each have a printer picture; any other feed clears the source to null.
			switch (feed)
			{
			case PrinterFeed.Front:
				img = ppp.FindResource("ptrFrontFeed") as ImageSource;
				break;
			case PrinterFeed.Top:
				img = ppp.FindResource("ptrTopFeed") as ImageSource;
				break;
			}

			ppp.ptr.Source = img;

			// Flip is re-evaluated for the new feed, because the same requested flip maps to a
			// different animation on a Top feed.
			ppp.CalcAnimationFlip(ppp.Flip, feed);
			ppp.ResetAniFlip(ppp._flipAni);
		}

		private void CalcAnimationFlip(Flip flipRequired, PrinterFeed feed)
		{
			// Resetting first means Invalid or an unmatched value yields Invalid, which
			// ResetAniFlip ignores.
			this._flipAni = Flip.Invalid;
			switch (flipRequired)
			{
			case Flip.Invalid:
				break;
			case Flip.NoFlip:
				// A Front feed keeps the requested flip. A Top feed swaps Horizontal with Vertical
				// and NoFlip with Both, so Horizontal on Top gives Vertical.
				this._flipAni = (PrinterFeed.Front == feed) ? Flip.NoFlip : Flip.Both;
				break;
			case Flip.Horizontal:
				this._flipAni = (PrinterFeed.Front == feed) ? Flip.Horizontal : Flip.Vertical;
				break;
			case Flip.Vertical:
				this._flipAni = (PrinterFeed.Front == feed) ? Flip.Vertical : Flip.Horizontal;
				break;
			case Flip.Both:
				this._flipAni = (PrinterFeed.Front == feed) ? Flip.Both : Flip.NoFlip;
				break;
			}
		}
    }
}
