/*
 * Shows a popup message with one or two buttons and lets the caller await the user's choice. Every
 * property setter raises a change notification for all properties, and the constructor makes the
 * page its own binding context. A caller reads Result to get a task, then OkCommand or
 * CancelCommand closes the popup and completes that task with true or false. Result must be read
 * before a button is tapped, or the choice is lost.
 */
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PopUpMsg
	{
		private TaskCompletionSource<bool> _taskCompletionSource;
		public string _Question;
		public string _OkText = "Si";
		public string _CancelText = "No";
		public bool _OkCancel;
		public bool _Warning;
		public bool _Ok;
		/// <summary>
		/// The default border color is parsed from an application resource string each time an
		/// instance is created.
		/// </summary>
		public Color _BorderColor = Color.FromHex(Application.Current.Resources["popUpAskBorderColorHexString"].ToString());

		public string Question
		{
			set
			{
				_Question = value;
				// A null property name tells bindings that every property may have changed.
				OnPropertyChanged(null);
			}
			get
			{
				return _Question;
			}
		}
		public string OkText
		{
			set
			{
				_OkText = value;
				OnPropertyChanged(null);
			}
			get
			{
				return _OkText;
			}
		}

		public string CancelText
		{
			set
			{
				_CancelText = value;
				OnPropertyChanged(null);
			}
			get
			{
				return _CancelText;
			}
		}

		public bool OkCancel
		{
			set
			{
				_OkCancel = value;
				OnPropertyChanged(null);
				// This overwrites any earlier OkText: true gives "Si", false gives "Ok".
				OkText = (value ? "Si" : "Ok");
			}
			get
			{
				return _OkCancel;
			}
		}

		public bool Warning
		{
			set
			{
				_Warning = value;
				OnPropertyChanged(null);
			}
			get
			{
				return _Warning;
			}
		}

		public bool Ok
		{
			set
			{
				_Ok = value;
				OnPropertyChanged(null);
			}
			get
			{
				return _Ok;
			}
		}

		public Color BorderColor
		{
			set
			{
				_BorderColor = value;
				OnPropertyChanged(null);
			}
			get
			{
				return _BorderColor;
			}
		}


		/// <summary>
		/// Will let you await for when the user chooses yes or no
		/// </summary>
		/// <value>The result.</value>
		public Task<bool> Result
		{
			get
			{
				// Each read replaces the completion source, so only the latest task is completed
				// and earlier ones stay pending.
				_taskCompletionSource = new TaskCompletionSource<bool>();
				return _taskCompletionSource.Task;
			}
		}

		/// <summary>
		/// Will handle the Ok command
		/// </summary>
		/// <value>The ok command.</value>
		public System.Windows.Input.ICommand OkCommand
		{
			get
			{
				return new Command(async () =>
				{
					// The popup is closed before the result is set, so the awaiting caller resumes
					// with the popup already gone.
					await this.Navigation.PopPopupAsync(true);
					if (_taskCompletionSource != null)
					{
						_taskCompletionSource.SetResult(true);
						// Clearing the source turns a second tap into a no-op instead of setting
						// the result twice.
						_taskCompletionSource = null;
					}
				});
			}
		}
		/// <summary>
		/// Will handle the cancel command
		/// </summary>
		/// <value>The cancel command.</value>
		public System.Windows.Input.ICommand CancelCommand
		{
			get
			{
				return new Command(async () =>
				{
					await this.Navigation.PopPopupAsync(true);
					if (_taskCompletionSource != null)
					{
						_taskCompletionSource.SetResult(false);
						_taskCompletionSource = null;
					}
				});
			}
		}

		public PopUpMsg(string message, bool okCancel = false, bool warning = false, bool ok = false)
		{
			InitializeComponent();
			Question = message;
			OkCancel = okCancel;			
			Ok = ok;
			Warning = warning;
			// Warning takes priority, so passing both flags gives red, and passing neither keeps
			// the resource color.
			if (warning) {
				BorderColor = Color.Red;
			} else if (ok) {
				BorderColor = Color.Green;
			}
			this.BindingContext = this;
		}
	}
}
