/*
 * Shows a popup that asks for a value and, optionally, a date, and hands the answer back as a
 * task. The caller builds the page, reads Result to get a task, then shows the popup. OkCommand
 * closes the popup and completes the task with the value, plus the date when the toggle is on.
 * CancelCommand closes it and completes the task with null. If Result is never read, both commands
 * only close the popup.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopUpAskValueDate : PopupPage
    {
        /// <summary>
        /// Set when Result is read and cleared once a result is set, so each task completes only
        /// once.
        /// </summary>
        TaskCompletionSource<AskValueDateRet> _taskCompletionSource;

        public string _messageVal;
        public string _messageDate;
        public bool _Ok;
        public bool _SectionValVisible = true;
        public object _Val;
        public DateTime _data;
        public bool _IsToggled;
        public bool _DateIsVisible;


        /// <summary>
        /// Passing null to OnPropertyChanged marks every property as changed, so all bindings on
        /// the page refresh.
        /// </summary>
        public string MessageVal { get => _messageVal; set { _messageVal = value; OnPropertyChanged(null); } }
        public string MessageDate { get => _messageDate; set { _messageDate = value; OnPropertyChanged(null); } }
        public bool Ok { get => _Ok; set { _Ok = value; OnPropertyChanged(null); } }
        public bool SectionValVisible { get => _SectionValVisible; set { _SectionValVisible = value; OnPropertyChanged(null); } }
        public object Val { get => _Val; set { _Val = value; OnPropertyChanged(null); } }
        public DateTime Data { get => _data; set { _data = value; OnPropertyChanged(null); } }
        /// <summary>
        /// Turning the toggle on or off also shows or hides the date section.
        /// </summary>
        public bool IsToggled{ get => _IsToggled; set { _IsToggled = value; OnPropertyChanged(null); DateIsVisible = value; } }
        public bool DateIsVisible { get => _DateIsVisible; set { _DateIsVisible = value; OnPropertyChanged(null); } }

        public Task<AskValueDateRet> Result
        {
            get
            {
                // Each read makes a new source, so only the task from the latest read gets
                // completed.
                this._taskCompletionSource = new TaskCompletionSource<AskValueDateRet>();
                return this._taskCompletionSource.Task;
            }
        }


        public PopUpAskValueDate(string messageVal, string messageDate = null, object startValue = null, DateTime? startDate = null)
        {
            InitializeComponent();

            MessageVal = messageVal;
            MessageDate = messageDate;
            // A null or blank message hides the whole value section.
            if (string.IsNullOrWhiteSpace(messageVal))
            {
                SectionValVisible = false;
            }
            if(startValue != null)
            {
                Val = startValue;
            }
            if(startDate.HasValue)
            {
                Data = startDate.Value;
            }
            // Giving a start date turns the toggle on, which also shows the date section.
            if(startDate.HasValue)
            {
                IsToggled = true;
            }

            this.BindingContext = this;
        }

        #region Commands
        public ICommand OkCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The popup is closed before the result is set.
                    await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation);

                    if (_taskCompletionSource != null)
                    {
                        // Date is null whenever the toggle is off, even if a start date was given.
                        AskValueDateRet val = new AskValueDateRet() { Value = Val, Date = IsToggled ? ((DateTime?)Data) : null };
                        _taskCompletionSource.SetResult(val);
                        _taskCompletionSource = null;
                    }
                });
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Exit();
                });
            }
        }

        /// <summary>
        /// Completing with null lets the caller tell a cancel apart from OK.
        /// </summary>
        async Task Exit()
        {
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(Navigation);

            if (_taskCompletionSource != null)
            {
                _taskCompletionSource.SetResult(null);
                _taskCompletionSource = null;
            }
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
            EntryVal.Focus();

        }
    }
}
