using Rg.Plugins.Popup.Pages;
using Honeywell.AIDC.CrossPlatform;
using LorsaLin;
using DalraRel;
using System;
using System.Threading.Tasks;
using TaskExtensions = System.Threading.Tasks.TaskExtensions;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace LorsaLin
{


	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PopUpScanOpe : PopupPage
	{
        /// <summary>
        /// Direction of the trip this popup was opened for, passed on to the row-operations popup.
        /// </summary>
        public EN_ARRDEP ArrDep { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Created with one free slot; the animation and button handlers release it only when the
        /// count is zero, so the count never rises above one.
        /// </summary>
        private SemaphoreSlim _isPopup = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Completed once by the first LED button press that finds the semaphore at zero; a second
        /// SetResult on the same source would throw.
        /// </summary>
        private TaskCompletionSource<bool> _result = new TaskCompletionSource<bool>();

        /// <summary>
        /// Awaited by the router after the push, so the caller resumes only when a LED button
        /// completes it.
        /// </summary>
        public Task<bool> Result
        {
            get
            {
                return _result.Task;
            }
        }

		/// <summary>
		/// When pRowOpe is true the code is shown in the entry and the row-operations popup is
		/// pushed straight away on a worker thread.
		/// </summary>
		public PopUpScanOpe(EN_ARRDEP arrDep, bool pRowOpe, string code)
		{
			InitializeComponent ();
			ArrDep = arrDep;
			Code = code;
			if(pRowOpe == true)
			{
				BCEntry.Text = Code;

				// The lambda does not await GoPopUpRowOpe, so its failures are not seen by the
				// returned task.
				Task.Factory.StartNew( async () =>{
					GoPopUpRowOpe();
				});
			}
		}
        protected override async void OnAppearingAnimationEnd()
        {
            // Release only when the slot is taken, to keep the count at most one.
            if (_isPopup.CurrentCount == 0)
            {
                _isPopup.Release();
            }
            base.OnAppearingAnimationEnd();
        }

        protected override void OnDisappearingAnimationEnd()
        {
            if (_isPopup.CurrentCount == 0)
            {
                _isPopup.Release();
            }
            base.OnDisappearingAnimationEnd();
        }

        /// <summary>
        /// Returning true swallows the hardware back key, so the popup closes only through its own
        /// buttons.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// Both LED buttons complete the result with true; only the first press that finds the
        /// semaphore taken sets it.
        /// </summary>
        private void btnLedGreen(object sender, EventArgs e)
        {
            if (_isPopup.CurrentCount == 0)
            {
                _result.SetResult(true);
                _isPopup.Release();
            }
            ReleaseScanDevice();
        }

        private void btnLedRed(object sender, EventArgs e)
        {
            if (_isPopup.CurrentCount == 0)
            {
                _result.SetResult(true);
                _isPopup.Release();
            }
            ReleaseScanDevice();
        }

        async void GoPopUpRowOpe()
        {
            var OperazioniRigaPopUp = new PopUpRowOpe(ArrDep, Code);
            // Sent behind the current popup before being pushed with animation.
            OperazioniRigaPopUp.ToBack();
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(OperazioniRigaPopUp, true);
        }


    }
}
