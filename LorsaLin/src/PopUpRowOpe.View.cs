/*
 * Builds the trip-row popup's layout in code; its bindings read from the page's BindingContext.
 */
using Xamarin.Forms;

namespace LorsaLin
{
    public partial class PopUpRowOpe : Rg.Plugins.Popup.Pages.PopupPage
    {
        private PopUpRowOpe popup;

        private void InitializeComponent()
        {
            var objNotNullToBoolConverter = new ObjNotNullToBoolConverter();
            var doubleToBoolConverter = new DoubleToBoolConverter();
            var resources = new ResourceDictionary();
            resources.Add("objNotNullToBoolConverter", objNotNullToBoolConverter);
            resources.Add("doubleToBoolConverter", doubleToBoolConverter);

            popup = this;
            Resources = resources;
            Padding = new Thickness(5);
            BackgroundColor = new Color(1, 1, 1, 0.8666666746139526);

            double mediumSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            double largeSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));

            Label InfoCaption(string text, int row)
            {
                var label = new Label { Text = text };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                label.SetDynamicResource(VisualElement.StyleProperty, "labelHInfoStyle");
                return label;
            }

            Label InfoValue(string path, int row, bool bold)
            {
                var label = new Label();
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 1);
                Grid.SetColumnSpan(label, 3);
                label.SetBinding(Label.TextProperty, path);
                label.SetDynamicResource(VisualElement.StyleProperty, "labelInfoStyle");
                if (bold)
                {
                    label.FontAttributes = FontAttributes.Bold;
                }
                return label;
            }

            StackLayout QuantityLayout(string path, string unit, int column)
            {
                var layout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 2 };
                Grid.SetColumn(layout, column);
                layout.SetBinding(VisualElement.IsVisibleProperty, new Binding(path, converter: doubleToBoolConverter));

                var valueLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    FontSize = 30,
                    TextColor = Color.Black
                };
                valueLabel.SetBinding(Label.TextProperty, path);
                layout.Children.Add(valueLabel);

                var unitLabel = new Label
                {
                    Text = unit,
                    FontSize = mediumSize,
                    FontAttributes = FontAttributes.Italic,
                    VerticalOptions = LayoutOptions.End
                };
                layout.Children.Add(unitLabel);
                return layout;
            }

            // Page template and outer frame
            var templateView = new ContentView();
            templateView.SetDynamicResource(TemplatedView.ControlTemplateProperty, "PopUpPageTemplate");

            var frame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 10f,
                HasShadow = false,
                Padding = new Thickness(0),
                Margin = new Thickness(5, 10),
                BackgroundColor = Color.White
            };
            frame.SetDynamicResource(Frame.BorderColorProperty, "primaryColor");

            var mainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 1
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header
            var headerGrid = new Grid { Margin = new Thickness(5, 0) };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var printButton = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                Source = "printer.png",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 2),
                CornerRadius = 5,
                HeightRequest = 40
            };
            Grid.SetColumn(printButton, 0);
            printButton.SetBinding(ImageButton.CommandProperty, "PrintCommand");
            printButton.SetBinding(VisualElement.IsVisibleProperty, "PrintButtonVisible");
            headerGrid.Children.Add(printButton);

            var titleLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(titleLayout, 1);

            var titleLabel = new Label
            {
                Text = "VIAGGIO",
                VerticalOptions = LayoutOptions.End,
                FontSize = mediumSize
            };
            titleLayout.Children.Add(titleLabel);

            var travelIdLabel = new Label
            {
                TextColor = Color.MidnightBlue,
                FontSize = largeSize,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.End
            };
            travelIdLabel.SetBinding(Label.TextProperty, "TravelRow.IDViaggio");
            titleLayout.Children.Add(travelIdLabel);
            headerGrid.Children.Add(titleLayout);

            var cancelButton = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                Source = "cancel.png",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(5, 2),
                CornerRadius = 5,
                HeightRequest = 40
            };
            Grid.SetColumn(cancelButton, 2);
            cancelButton.SetBinding(ImageButton.CommandProperty, "CancelCommand");
            headerGrid.Children.Add(cancelButton);
            mainGrid.Children.Add(headerGrid);

            // Separator
            var separator = new BoxView
            {
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                Margin = new Thickness(10, 0)
            };
            Grid.SetRow(separator, 1);
            mainGrid.Children.Add(separator);

            // Trip row details
            var infoScroll = new ScrollView();
            Grid.SetRow(infoScroll, 2);

            var infoGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 2),
                RowSpacing = 5
            };
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            infoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            for (int i = 0; i < 8; i++)
            {
                infoGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            var infoTap = new TapGestureRecognizer();
            infoTap.SetBinding(TapGestureRecognizer.CommandProperty, "CancelCommand");
            infoGrid.GestureRecognizers.Add(infoTap);

            var tripCaption = new Label
            {
                Text = "Id Viag:",
                VerticalOptions = LayoutOptions.End,
                TextColor = Color.Black
            };
            Grid.SetRow(tripCaption, 0);
            Grid.SetColumn(tripCaption, 0);
            infoGrid.Children.Add(tripCaption);

            var tripDetailLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = mediumSize,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(tripDetailLabel, 0);
            Grid.SetColumn(tripDetailLabel, 1);
            tripDetailLabel.SetBinding(Label.TextProperty, "TravelRow.IDDettViaggio");
            infoGrid.Children.Add(tripDetailLabel);

            var orderCaption = new Label
            {
                Text = "Id Ord:",
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.Black
            };
            Grid.SetRow(orderCaption, 0);
            Grid.SetColumn(orderCaption, 2);
            infoGrid.Children.Add(orderCaption);

            var orderDetailLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = mediumSize,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(orderDetailLabel, 0);
            Grid.SetColumn(orderDetailLabel, 3);
            orderDetailLabel.SetBinding(Label.TextProperty, "TravelRow.IDDettOrdine");
            infoGrid.Children.Add(orderDetailLabel);

            infoGrid.Children.Add(InfoCaption("Cli:", 2));
            infoGrid.Children.Add(InfoCaption("Car.ini:", 3));
            var loadCaption = InfoCaption("Car:", 4);
            loadCaption.VerticalOptions = LayoutOptions.Start;
            infoGrid.Children.Add(loadCaption);
            infoGrid.Children.Add(InfoCaption("Scar:", 5));
            infoGrid.Children.Add(InfoCaption("Des:", 6));
            infoGrid.Children.Add(InfoCaption("Des.fin:", 7));

            infoGrid.Children.Add(InfoValue("TravelRow.Cliente.Nome", 2, true));
            infoGrid.Children.Add(InfoValue("TravelRow.CaricoIniziale", 3, true));

            var loadLayout = new StackLayout();
            Grid.SetRow(loadLayout, 4);
            Grid.SetColumn(loadLayout, 1);
            Grid.SetColumnSpan(loadLayout, 3);

            var loadCustomerLabel = new Label();
            loadCustomerLabel.SetBinding(Label.TextProperty, "TravelRow.CliCarico");
            loadCustomerLabel.SetDynamicResource(VisualElement.StyleProperty, "labelInfoStyle");
            loadCustomerLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("TravelRow.CliCarico", converter: objNotNullToBoolConverter));
            loadLayout.Children.Add(loadCustomerLabel);
            loadLayout.Children.Add(InfoValue("TravelRow.ComCarico.Descrizione", 4, false));
            infoGrid.Children.Add(loadLayout);

            infoGrid.Children.Add(InfoValue("TravelRow.ComScarico.Descrizione", 5, false));
            infoGrid.Children.Add(InfoValue("TravelRow.DestinazioneOut", 6, false));
            infoGrid.Children.Add(InfoValue("TravelRow.DestFinale", 7, true));

            infoScroll.Content = infoGrid;
            mainGrid.Children.Add(infoScroll);

            // Quantities and message
            var bottomLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = false,
                Spacing = 3
            };
            Grid.SetRow(bottomLayout, 3);

            var bottomTap = new TapGestureRecognizer();
            bottomTap.SetBinding(TapGestureRecognizer.CommandProperty, "CancelCommand");
            bottomLayout.GestureRecognizers.Add(bottomTap);

            var quantityFrame = new Frame
            {
                BorderColor = Color.Black,
                CornerRadius = 3f,
                Padding = new Thickness(5),
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(quantityFrame, 1);

            var quantityLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 5
            };
            Grid.SetColumn(quantityLayout, 1);

            quantityLayout.Children.Add(QuantityLayout("TravelRow.QtaSup.Pedane", "ped", 1));
            quantityLayout.Children.Add(QuantityLayout("TravelRow.QtaSup.StBins", "bin", 2));
            quantityLayout.Children.Add(QuantityLayout("TravelRow.QtaSup.Euro", "eu", 3));
            quantityLayout.Children.Add(QuantityLayout("TravelRow.QtaSup.Roll", "rol", 4));
            quantityLayout.Children.Add(QuantityLayout("TravelRow.QtaSup.Colli", "col", 5));

            quantityFrame.Content = quantityLayout;
            bottomLayout.Children.Add(quantityFrame);

            var messageLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(3)
            };

            var messageLabel = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = mediumSize,
                FontAttributes = FontAttributes.Bold
            };
            messageLabel.SetBinding(Label.TextProperty, "Message");
            messageLabel.SetBinding(Label.TextColorProperty, "MessageColor");
            messageLayout.Children.Add(messageLabel);
            bottomLayout.Children.Add(messageLayout);
            mainGrid.Children.Add(bottomLayout);

            // Operation button
            var buttonLayout = new StackLayout { HeightRequest = 60 };
            Grid.SetRow(buttonLayout, 4);

            var opeButton = new Button
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(5),
                CornerRadius = 5
            };
            opeButton.SetBinding(VisualElement.IsVisibleProperty, "OpeButtonVisible");
            opeButton.SetBinding(VisualElement.BackgroundColorProperty, "OpeButtonColor");
            opeButton.SetBinding(Button.TextProperty, "OpeButtonText");
            opeButton.Clicked += OpeButton_Clicked;
            buttonLayout.Children.Add(opeButton);
            mainGrid.Children.Add(buttonLayout);

            frame.Content = mainGrid;
            templateView.Content = frame;
            Content = templateView;
        }
    }
}
