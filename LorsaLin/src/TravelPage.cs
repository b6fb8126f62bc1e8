/*
 * Builds the travel detail page entirely in code, with every displayed value bound to properties
 * of the page's binding context. It first registers a set of value converters as page resources,
 * then assembles a three-row grid. That grid holds a tappable document header, a pull-to-refresh
 * list of document rows, and a "NESSUN DOCUMENTO" placeholder. The header and the placeholder both
 * sit in grid row 0, and their visibility is bound to Travel through objNotNullToBoolConverter and
 * objIsNullToBoolConverter respectively. List cells come from LoadRowTemplate, which copies the
 * ItemTemplate of RowsList, so RowsList must already hold its template when the list first creates
 * a cell.
 */
using Xamarin.Forms;

namespace LorsaLin
{
    public partial class TravelPage : ContentBasePage
    {
        /// <summary>
        /// Builds the page in code, after the XAML has loaded the row template; converters go into
        /// Resources before any binding uses them.
        /// </summary>
        private void InitializePage()
        {
            // Each converter is created once per page. The same instance is passed directly to the
            // bindings below and is also stored under a string key in Resources, so lookups by key
            // reach the very objects those bindings use.
            var outDateConverter = new OutDateConverter();
            var inverseBoolConverter = new InverseBoolConverter();
            var objIsNullToBoolConverter = new ObjIsNullToBoolConverter();
            var objNotNullToBoolConverter = new ObjNotNullToBoolConverter();
            var doubleToBoolConverter = new DoubleToBoolConverter();
            var intToBoolConverter = new IntToBoolConverter();
            var intInvToBoolConverter = new IntInvToBoolConverter();
            var outTimeConverter = new OutTimeConverter();
            var docStateToColorConverter = new DocStateToColorConverter();
            var rowStateToColorConverter = new RowStateToColorConverter();
            var rowStateToDescriptionConverter = new RowStateToDescriptionConverter();

            TravelPageControl = this;
            // An existing StyleId is kept; the default name is applied only when none has been
            // set.
            if (StyleId == null)
                StyleId = "TravelPageControl";

            // Assigning a new dictionary replaces the whole Resources collection of the page, so
            // anything it held before this point is no longer reachable through it.
            Resources = new ResourceDictionary
            {
                { "outDateConverter", outDateConverter },
                { "inverseBoolConverter", inverseBoolConverter },
                { "objIsNullToBoolConverter", objIsNullToBoolConverter },
                { "objNotNullToBoolConverter", objNotNullToBoolConverter },
                { "doubleToBoolConverter", doubleToBoolConverter },
                { "intToBoolConverter", intToBoolConverter },
                { "intInvToBoolConverter", intInvToBoolConverter },
                { "outTimeConverter", outTimeConverter },
                { "docStateToColorConverter", docStateToColorConverter },
                { "rowStateToColorConverter", rowStateToColorConverter },
                { "rowStateToDescriptionConverter", rowStateToDescriptionConverter }
            };
            Title = "Dettaglio";
            NavigationPage.SetHasNavigationBar(this, false);

            // Named sizes are platform-dependent values resolved once for Label and reused as
            // FontSize by every label on the page, keeping captions (micro), times (small) and
            // main values (medium) consistent.
            var microSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            var smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            var mediumSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

            var pageContentView = new ContentView();
            // A dynamic resource reference lets the control template follow later changes to the
            // "DefaultPageTemplate" resource; the grid built below becomes this ContentView's
            // content and is presented inside that template.
            pageContentView.SetDynamicResource(TemplatedView.ControlTemplateProperty, "DefaultPageTemplate");

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Rows 0 and 1 size to their content, and row 2 takes all remaining height. Only the
            // list is placed in row 2, so the list is what grows with the screen.
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Document header
            var docHeadFrame = new Frame
            {
                HasShadow = false,
                BorderColor = Color.LightSlateGray,
                CornerRadius = 10f,
                Padding = new Thickness(1),
                Margin = new Thickness(3, 2, 3, 0)
            };
            Grid.SetRow(docHeadFrame, 0);
            // The background is a dynamic resource, so a change to
            // "docHeadBackgroundColorHexString" recolours the header without rebuilding the page.
            docHeadFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "docHeadBackgroundColorHexString");
            docHeadFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("Travel", converter: objNotNullToBoolConverter));
            var docInfoTap = new TapGestureRecognizer();
            // The command path is resolved against the binding context the recognizer shares with
            // the frame. A tap anywhere on the header, including the details section, invokes
            // DocInfoTappedCommand.
            docInfoTap.SetBinding(TapGestureRecognizer.CommandProperty, "DocInfoTappedCommand");
            docHeadFrame.GestureRecognizers.Add(docInfoTap);

            var docHeadGrid = new Grid
            {
                RowSpacing = 1,
                Margin = new Thickness(3)
            };
            // The header has three columns (state dot, dates stretching across the middle, "..."
            // indicator at the right) and two rows (summary, then the collapsible details).
            docHeadGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            docHeadGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            docHeadGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            docHeadGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            docHeadGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var docStateLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start
            };
            // A 30 by 30 button with CornerRadius 15, half its side, renders as a circle whose
            // fill colour comes from the document state through docStateToColorConverter.
            var docStateButton = new Button
            {
                WidthRequest = 30,
                BorderWidth = 0,
                HeightRequest = 30,
                CornerRadius = 15
            };
            docStateButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Travel.StateInfo.DocState", converter: docStateToColorConverter));
            docStateLayout.Children.Add(docStateButton);
            // No row or column is set, so the state dot takes the grid defaults of row 0, column
            // 0.
            docHeadGrid.Children.Add(docStateLayout);

            var datesGrid = new Grid
            {
                RowSpacing = 0,
                Padding = new Thickness(2),
                ColumnSpacing = 1
            };
            Grid.SetColumn(datesGrid, 1);
            // The two date columns are Star and share the leftover width equally. The load time
            // and pallet columns are Auto and take only what their text needs.
            datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            datesGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            datesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            datesGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // The captions get no row, so they default to row 0 and sit directly above the values
            // placed in row 1 of the same columns.
            var loadDateCaption = new Label { Text = "Data carico", VerticalOptions = LayoutOptions.End, FontSize = microSize };
            Grid.SetColumn(loadDateCaption, 0);
            datesGrid.Children.Add(loadDateCaption);

            var loadTimeCaption = new Label { Text = "ora c.", VerticalOptions = LayoutOptions.End, FontSize = microSize };
            Grid.SetColumn(loadTimeCaption, 1);
            datesGrid.Children.Add(loadTimeCaption);

            var unloadDateCaption = new Label { Text = "Data scarico", VerticalOptions = LayoutOptions.End, FontSize = microSize };
            Grid.SetColumn(unloadDateCaption, 2);
            datesGrid.Children.Add(unloadDateCaption);

            var palletCaption = new Label { Text = "Posti PLT", VerticalOptions = LayoutOptions.End, FontSize = microSize };
            Grid.SetColumn(palletCaption, 3);
            datesGrid.Children.Add(palletCaption);

            var loadDateLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = mediumSize,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(loadDateLabel, 0);
            Grid.SetRow(loadDateLabel, 1);
            loadDateLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("Travel.DataCarico", converter: outDateConverter));
            // The text colour comes from a dynamic resource shared with the other detail values.
            // The time label below uses a fixed Brown instead, so a theme change through
            // "detailItemColorHexString" does not affect it.
            loadDateLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "detailItemColorHexString");
            datesGrid.Children.Add(loadDateLabel);

            var loadTimeLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Brown,
                FontSize = smallSize,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(3, 0)
            };
            Grid.SetColumn(loadTimeLabel, 1);
            Grid.SetRow(loadTimeLabel, 1);
            loadTimeLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("Travel.OraChiusCarico", converter: outTimeConverter));
            datesGrid.Children.Add(loadTimeLabel);

            var unloadDateLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = mediumSize,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(unloadDateLabel, 2);
            Grid.SetRow(unloadDateLabel, 1);
            unloadDateLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("Travel.DataScarico", converter: outDateConverter));
            unloadDateLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "detailItemColorHexString");
            datesGrid.Children.Add(unloadDateLabel);

            var palletLabel = new Label
            {
                BackgroundColor = Color.Yellow,
                FontAttributes = FontAttributes.Bold,
                FontSize = mediumSize,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Padding = new Thickness(3, 1)
            };
            Grid.SetColumn(palletLabel, 3);
            Grid.SetRow(palletLabel, 1);
            // PostiPallet is bound without a converter, so the binding turns the value into the
            // label text directly.
            palletLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Travel.PostiPallet");
            palletLabel.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "detailItemColorHexString");
            datesGrid.Children.Add(palletLabel);

            docHeadGrid.Children.Add(datesGrid);

            var moreLabel = new Label
            {
                Text = "...",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 10, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            Grid.SetColumn(moreLabel, 2);
            // The "..." hint is bound to DocDettVisible through inverseBoolConverter, while
            // docDettGrid is bound to the same flag directly. One flag in the binding context
            // therefore switches between the collapsed hint and the expanded details.
            moreLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("DocDettVisible", converter: inverseBoolConverter));
            docHeadGrid.Children.Add(moreLabel);

            // Vehicle and drivers
            var docDettGrid = new Grid { HorizontalOptions = LayoutOptions.Start };
            Grid.SetRow(docDettGrid, 1);
            // The details take row 1 of the header and span all three header columns, so they can
            // use the full width under the state dot and the dates.
            Grid.SetColumnSpan(docDettGrid, 3);
            docDettGrid.SetBinding(VisualElement.IsVisibleProperty, "DocDettVisible");
            docDettGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            docDettGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // The first details row has a fixed height of 30, so the plate badge keeps the same
            // height whatever its text is. The driver rows size to their content.
            docDettGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            docDettGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            docDettGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // The caption gets no row or column, so it lands in row 0, column 0, beside the plate
            // frame placed in column 1.
            var plateCaption = new Label { Text = "Targa", VerticalOptions = LayoutOptions.End, FontSize = microSize };
            docDettGrid.Children.Add(plateCaption);

            var plateFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 3f,
                Padding = new Thickness(1),
                Margin = new Thickness(0, 1, 0, 1),
                BackgroundColor = Color.Blue,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetColumn(plateFrame, 1);
            Grid.SetRow(plateFrame, 0);

            var plateGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ColumnSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Fixed 5-unit side columns, filled by transparent boxes, keep the plate text away
            // from the edges of the blue frame. The star column in the middle holds the centred
            // plate number.
            plateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            plateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            plateGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });

            var plateLeftBox = new BoxView
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Color = Color.Transparent
            };
            Grid.SetColumn(plateLeftBox, 0);
            plateGrid.Children.Add(plateLeftBox);

            var plateLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(2, 0, 2, 0),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = smallSize,
                TextColor = Color.White
            };
            Grid.SetColumn(plateLabel, 1);
            plateLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Travel.Targa");
            plateGrid.Children.Add(plateLabel);

            var plateRightBox = new BoxView
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Color = Color.Transparent
            };
            Grid.SetColumn(plateRightBox, 2);
            plateGrid.Children.Add(plateRightBox);

            plateFrame.Content = plateGrid;
            docDettGrid.Children.Add(plateFrame);

            var driverCaption = new Label { Text = "Autista: ", VerticalOptions = LayoutOptions.End, FontSize = microSize };
            Grid.SetRow(driverCaption, 1);
            docDettGrid.Children.Add(driverCaption);

            var driver1Label = new Label
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            // Each driver line's visibility is bound through objNotNullToBoolConverter on its own
            // Autista path. Only the first driver has a caption; the second label sits in row 2
            // under the first without one.
            driver1Label.SetBinding(VisualElement.IsVisibleProperty, new Binding("Travel.Autista1", converter: objNotNullToBoolConverter));
            Grid.SetRow(driver1Label, 1);
            Grid.SetColumn(driver1Label, 1);
            driver1Label.SetBinding(Xamarin.Forms.Label.TextProperty, "Travel.Autista1");
            driver1Label.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "detailItemColorHexString");
            docDettGrid.Children.Add(driver1Label);

            var driver2Label = new Label
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            driver2Label.SetBinding(VisualElement.IsVisibleProperty, new Binding("Travel.Autista2", converter: objNotNullToBoolConverter));
            Grid.SetRow(driver2Label, 2);
            Grid.SetColumn(driver2Label, 1);
            driver2Label.SetBinding(Xamarin.Forms.Label.TextProperty, "Travel.Autista2");
            driver2Label.SetDynamicResource(Xamarin.Forms.Label.TextColorProperty, "detailItemColorHexString");
            docDettGrid.Children.Add(driver2Label);

            docHeadGrid.Children.Add(docDettGrid);
            docHeadFrame.Content = docHeadGrid;
            mainGrid.Children.Add(docHeadFrame);

            // Document rows
            var movListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                IsPullToRefreshEnabled = true,
                Margin = new Thickness(2),
                SeparatorColor = Color.FromHex("#EAF1EF"),
                SeparatorVisibility = SeparatorVisibility.None
            };
            Grid.SetRow(movListView, 2);
            // The rows come from Travel.Rows, resolved through the same binding context as the
            // header.
            movListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "Travel.Rows");
            // Selection is handled in code, while pull-to-refresh runs ReloadCommand. The refresh
            // spinner follows MovsAreRefreshing, so that property has to return to false when
            // reloading ends, or the spinner stays visible.
            movListView.ItemSelected += MovListView_ItemSelected;
            movListView.SetBinding(ListView.RefreshCommandProperty, "ReloadCommand");
            movListView.SetBinding(ListView.IsRefreshingProperty, "MovsAreRefreshing");
            // The DataTemplate calls LoadRowTemplate each time the list needs a new cell instead
            // of describing the cell here.
            movListView.ItemTemplate = new DataTemplate(LoadRowTemplate);
            mainGrid.Children.Add(movListView);

            // No document
            var noDocLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 20, 10, 20)
            };
            // The placeholder shares row 0 with the header frame and overlaps it. Which one
            // appears depends on the two converter bindings to Travel.
            Grid.SetRow(noDocLayout, 0);
            noDocLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Travel", converter: objIsNullToBoolConverter));
            noDocLayout.Children.Add(new Label { Text = "NESSUN DOCUMENTO", FontAttributes = FontAttributes.Bold });
            mainGrid.Children.Add(noDocLayout);

            // The grid is wrapped in the templated ContentView, and that ContentView, not the
            // grid, becomes the page's content.
            pageContentView.Content = mainGrid;
            Content = pageContentView;
        }

        /// <summary>
        /// One row cell, made from the template that TravelPage.xaml holds.
        /// </summary>
        private object LoadRowTemplate()
        {
            // Each call builds a fresh cell from RowsList's ItemTemplate. If RowsList or its
            // ItemTemplate is null, the member access throws a NullReferenceException when the
            // list asks for a cell.
            return RowsList.ItemTemplate.CreateContent();
        }
    }
}
