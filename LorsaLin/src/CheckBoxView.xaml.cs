/*
 * A reusable check box control with bindable Text, IsChecked and Color properties. Its XAML binds
 * to these properties because the control uses itself as its binding context. ChkCommand flips
 * IsChecked. Each property-changed callback writes the new value back to the same property.
 * Xamarin.Forms ignores a SetValue call that stores an unchanged value, so this write-back does
 * not recurse.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorsaLin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckBoxView : ContentView
    {
        public CheckBoxView()
        {
            InitializeComponent();
            // The XAML bindings resolve against this control's own properties, not against a
            // page's view model.
            BindingContext = this;
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The default is "Valore", and bindings default to TwoWay so that edits flow back to the
        /// bound source.
        /// </summary>
        public static BindableProperty TextProperty = BindableProperty.CreateAttached(
                        "Text",
                        typeof(string),
                        typeof(BindableObject),
                        defaultValue: "Valore",
                        defaultBindingMode: BindingMode.TwoWay,
                        propertyChanged: TextPropertyChanged);

        /// <summary>
        /// Passing null through yields a null Text.
        /// </summary>
        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CheckBoxView)bindable).Text = newValue?.ToString();
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }
        public static BindableProperty IsCheckedProperty = BindableProperty.CreateAttached(
                "IsChecked",
                typeof(bool),
                typeof(BindableObject),
                false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: IsCheckedPropertyChanged);

        private static void IsCheckedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CheckBoxView)bindable).IsChecked = (bool)newValue;
        }

        /// <summary>
        /// A new Command is built on each read. Executing it changes true to false or false to
        /// true, and the TwoWay default pushes the change back to the bound source.
        /// </summary>
        public ICommand ChkCommand => new Command(() => { IsChecked = !IsChecked; });

        public Color Color
        {
            get { return (Color)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
        /// <summary>
        /// The default is Transparent, so no color shows until one is set or bound.
        /// </summary>
        public static BindableProperty ColorProperty = BindableProperty.CreateAttached(
                "Color",
                typeof(Color),
                typeof(BindableObject),
                Color.Transparent,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: ColorPropertyChanged);

        private static void ColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CheckBoxView)bindable).Color = (Color)newValue;
        }

        void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
        }
    }
}
