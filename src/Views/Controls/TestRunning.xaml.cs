/*
 * Plays an animated gears GIF and shows or hides a BITS message for the running Windows version.
 * ImageAnimator advances frames of a GDI+ bitmap and raises frame changes off the UI thread. Each
 * change is marshalled back to convert the frame into a frozen WPF image, cached in a 48-slot
 * array. The playback index, the animating flag and the instance used by StopAnimation are static,
 * so every TestRunning shares them.
 */
using HP.SupportFramework.Common.Utilities;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Media;

namespace BrisaZa.Views.Controls
{
	public partial class TestRunning : UserControl
	{
		/// <summary>
		/// GDI+ bitmap holding the GIF. ImageAnimator changes its active frame in place.
		/// </summary>
		private System.Drawing.Bitmap _bitmap;
		/// <summary>
		/// The length must match the modulus used when sourceIndex wraps in GetSource.
		/// </summary>
		private BitmapSource[] bitmapSources;

		/// <summary>
		/// GetHbitmap creates a GDI handle that the caller must release with this call.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);

		private BitmapSource GetSource()
		{
			BitmapSource src = null;
			IntPtr intPtrHBitmap = IntPtr.Zero;

			try
			{
				// The cache is indexed by call count, not by the animator's current frame. After
				// 48 calls every slot is filled, and call 48 simply returns slot 0 again.
				if (bitmapSources[sourceIndex] != null)
				{
					src = bitmapSources[sourceIndex];
				}
				//the common part initialize the bitmap is not wrote as a function.
				else
				{
					intPtrHBitmap = _bitmap.GetHbitmap();

					src = Imaging.CreateBitmapSourceFromHBitmap(intPtrHBitmap,
						IntPtr.Zero, Int32Rect.Empty,
						System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

					// A frozen source is immutable, so WPF can share and render it without
					// tracking changes.
					if (src != null && src.CanFreeze)
					{
						src.Freeze();
					}

					bitmapSources[sourceIndex] = src;
					DeleteObject(intPtrHBitmap);
				}

			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug)
				{
					DebugLog.LogDebugMessage("Exception in CreateBitmapSources(): " + ex.Message, DebugLog.IndentType.None);
				}
			}
			// The index advances even after an exception, so a failed slot is retried on its next
			// turn; index 47 wraps to 0.
			sourceIndex = (sourceIndex + 1) % 48;
			return src;

		}

		private void FrameUpdatedCallback()
		{
			try
			{
				// Callbacks queued before the animation stopped can still run, so the flag is
				// checked again here.
				if (isAnimating())
				{
					System.Drawing.ImageAnimator.UpdateFrames();
					GearsAnimation.Source = GetSource();
					this.InvalidateVisual();
				}

			}	catch (Exception ex)
			{
				if (DebugLog.IsDebug)
				{
					DebugLog.LogDebugMessage("Exception in FrameUpdatedCallback(): " + ex.Message, DebugLog.IndentType.None);
				}
			}
		}

		private void OnFrameChanged(object sender, EventArgs e)
		{
			if (isAnimating())
			{
				// BeginInvoke queues the update on the UI thread without blocking the animator's
				// thread.
				this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(FrameUpdatedCallback));
			}
		}

		/// <summary>
		/// Shared by all instances, so two controls animating at once advance the same index.
		/// </summary>
		private static int sourceIndex = 0;
		private static bool animating = true;
		/// <summary>
		/// Holds the most recently constructed instance, which StopAnimation acts on.
		/// </summary>
		private static TestRunning selfReference = null;

		public TestRunning()
		{
			InitializeComponent();
                        this.Loaded += TestRunning_Loaded;
                        this.Unloaded += UserControl_Unloaded;
			selfReference = this;
			//load the animation once,use many time. we just replace the hbitmap.
			this._bitmap = BrisaZa.Models.CommonUtils.GetTheme().ToLower().Contains("hc") ? new System.Drawing.Bitmap(AppDomain.CurrentDomain.BaseDirectory + "/Resources/ImagesHC/gearsHC.gif") : new System.Drawing.Bitmap(AppDomain.CurrentDomain.BaseDirectory + "/Resources/Images/gears.gif");
			//clear the array to create new item.
			this.bitmapSources = new System.Windows.Media.Imaging.BitmapSource[48];


		}

		private void TestRunning_Loaded(object sender, RoutedEventArgs e)
		{
			if (Models.CommonUtils.IsBidirectionalLanguage())
			{
				this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
			}
		}

		private void GearsAnimation_Loaded(object sender, RoutedEventArgs e)
		{
			scanningPanel.Visibility = easyFixBorder.Visibility = Visibility.Visible;
			// Resetting the flag lets a control loaded again after an earlier stop resume
			// animating.
			animating = true;
			GearsAnimation.Source = GetSource();
			System.Drawing.ImageAnimator.Animate(this._bitmap, OnFrameChanged);

		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{

			// The flag keeps a second stop, from Unloaded after StopAnimation, from unsubscribing
			// twice.
			if (isAnimating())
			{
				animating = false;
				System.Drawing.ImageAnimator.StopAnimate(this._bitmap, OnFrameChanged);
			}


		}

		private bool isAnimating()
		{
			return animating;
		}

		public static void StopAnimation()
		{
			// An instance must have been constructed first. The handler ignores its arguments, so
			// nulls are passed.
			selfReference.UserControl_Unloaded(null, null);
		}

		private void Border_Loaded(object sender, RoutedEventArgs e)
		{


			int BackgroundBitsMajorVersion;
			int BackgroundBitsBuildNumber;
			using (Microsoft.Win32.RegistryKey currentVersion = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion"))
			{
				// Takes the second word of the product name as the major version, e.g. "Windows 10
				// Pro" gives 10; a second word that is no number, as in "Windows Server 2019",
				// gives 0.
				int.TryParse(currentVersion.GetValue("ProductName").ToString().Split(" .-".ToCharArray())[1], out BackgroundBitsMajorVersion);
				// BuildLabEx starts with the build number, so "19041.1.amd64fre" gives 19041.
				BackgroundBitsBuildNumber = int.Parse(currentVersion.GetValue("BuildLabEx").ToString().Split(".".ToCharArray())[0]);
			}
			// The message is shown only when both the major version and the build reach their enum
			// thresholds.
			bool shouldShowBITSMessage = BackgroundBitsMajorVersion >= (int)Models.SupportedWindowsVersion.Windows10 && (BackgroundBitsBuildNumber >= (int)Models.WindowsSpecificBuildRequired.EasyFixBITS);

			// A Hidden border still takes up space, so the -45 top margin pulls the grid below
			// upward to cover that space.
			BITSBelowGridGrid.Margin = new Thickness(0, shouldShowBITSMessage ? 0 : -45, 0, 0);
                        (sender as Border).Visibility = shouldShowBITSMessage ? Visibility.Visible : Visibility.Hidden;
		}
	}
}
