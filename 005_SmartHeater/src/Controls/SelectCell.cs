/*
 * Builds a four-column row of delete button, text, check mark and pencil. All but the text start
 * hidden and are shown by the bindable properties' change handlers. Taps reach the virtual
 * OnEditTapped and OnDeleteTapped through Command wrappers, and these do nothing in the base
 * class. WeekProgramCell and DayProgramCell override them to publish a message carrying the row's
 * BindingContext through the app's message hub. They publish nothing when the context is not their
 * model type. DayProgramCell binds its own properties to DayModel, while WeekProgramCell sets no
 * bindings of its own.
 */
using NControl.Controls;
using NControl.Mvvm;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// List row of a choice list (week or day programs): the text, a check mark and a highlight
    /// when IsSelected, a pencil when IsEditable and a delete button when IsDeletable. The two
    /// buttons call OnEditTapped and OnDeleteTapped, which subclasses answer with the message
    /// for their item.
    /// </summary>
    public class SelectCell : ViewCell
    {
        /// <summary>
        /// The handler runs only on a change. The default false already matches the constructor's
        /// state: no check mark, and the label's blue text with its default font. So no initial
        /// UpdateSelection call is needed.
        /// </summary>
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(
            nameof(IsSelected), typeof(bool), typeof(SelectCell), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SelectCell)bindable).UpdateSelection());

        /// <summary>
        /// The text passes through this cell property rather than being bound on the label. A
        /// subclass or template can therefore bind the cell itself, as DayProgramCell does.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(SelectCell), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((SelectCell)bindable)._textLabel.Text = (string)newValue);

        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create(
            nameof(IsEditable), typeof(bool), typeof(SelectCell), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SelectCell)bindable)._editButton.IsVisible = (bool)newValue);

        public static readonly BindableProperty IsDeletableProperty = BindableProperty.Create(
            nameof(IsDeletable), typeof(bool), typeof(SelectCell), false,
            propertyChanged: (bindable, oldValue, newValue) => ((SelectCell)bindable)._deleteButton.IsVisible = (bool)newValue);

        readonly Grid _content;
        readonly AppLabelMedium _textLabel;
        readonly FontAwesomeLabel _checkLabel;
        readonly SvgIconButton _editButton;
        readonly SvgIconButton _deleteButton;

        public SelectCell()
        {
            // The Command wraps a virtual method, so a tap runs the subclass override in force at
            // tap time.
            _deleteButton = new SvgIconButton
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = SizeConstants.IconSizeMedium,
                WidthRequest = SizeConstants.IconSizeMedium,
                SvgResource = ResourceLoader.GetResourcePath("DeleteIcon", "svg"),
                TapCommand = new Command(OnDeleteTapped),
                IsVisible = false
            };

            _textLabel = new AppLabelMedium
            {
                TextColor = ColorConstants.BlueTextColor,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            _checkLabel = new FontAwesomeLabel
            {
                Text = "\uf00c",
                TextColor = ColorConstants.SelectedCellTextColor,
                FontSize = SizeConstants.IconSizeMedium,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false
            };

            _editButton = new SvgIconButton
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = SizeConstants.ToolbarLogoHeight,
                WidthRequest = SizeConstants.IconSizeMedium,
                SvgResource = ResourceLoader.GetResourcePath("Pencil", "svg"),
                TapCommand = new Command(OnEditTapped),
                IsVisible = false
            };

            // The text column takes whatever width the three auto columns leave, and long text is
            // tail-truncated.
            _content = new Grid
            {
                Padding = new Thickness(SizeConstants.DefaultPadding, SizeConstants.DayCellPadding),
                ColumnSpacing = SizeConstants.DefaultSpacing,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                }
            };
            // The column indices 0 to 3 place the delete button, text, check mark and pencil in
            // order.
            _content.Children.Add(_deleteButton, 0, 0);
            _content.Children.Add(_textLabel, 1, 0);
            _content.Children.Add(_checkLabel, 2, 0);
            _content.Children.Add(_editButton, 3, 0);

            // The selection colour is set on _content only, so the border line under the row is
            // never tinted.
            View = new VerticalStackLayout
            {
                Spacing = 0,
                Children =
                {
                    _content,
                    new VerticalBorder()
                }
            };
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public bool IsDeletable
        {
            get { return (bool)GetValue(IsDeletableProperty); }
            set { SetValue(IsDeletableProperty, value); }
        }

        /// <summary>The pencil was tapped.</summary>
        public virtual void OnEditTapped()
        {
        }

        /// <summary>The delete button was tapped.</summary>
        public virtual void OnDeleteTapped()
        {
        }

        /// <summary>
        /// Publishing is skipped when there is no current MvvmApp or no MessageHub.
        /// </summary>
        protected static void Publish<TMessage>(TMessage message)
        {
            MvvmApp.Current?.MessageHub?.Publish(message);
        }

        /// <summary>
        /// All four visuals come from IsSelected on every change, so none of them can fall out of
        /// step with the others.
        /// </summary>
        void UpdateSelection()
        {
            _content.BackgroundColor = IsSelected ? ColorConstants.SelectedCellColor : Color.Transparent;
            _textLabel.TextColor = IsSelected ? ColorConstants.SelectedCellTextColor : ColorConstants.BlueTextColor;
            _textLabel.FontAttributes = IsSelected ? FontAttributes.Bold : FontAttributes.None;
            _checkLabel.IsVisible = IsSelected;
        }
    }

    /// <summary>
    /// Row of a week program (WeekProgramInfoModel): the pencil publishes EditProgramInvokedMessage
    /// and the delete button DeleteWeekProgramInvokedMessage for the row's program.
    /// </summary>
    public class WeekProgramCell : SelectCell
    {
        /// <summary>
        /// This is null when the BindingContext is unset or of another type. The overrides then
        /// publish nothing.
        /// </summary>
        public WeekProgramInfoModel Program => BindingContext as WeekProgramInfoModel;

        public override void OnEditTapped()
        {
            if (Program != null)
                Publish(new EditProgramInvokedMessage(Program));
        }

        public override void OnDeleteTapped()
        {
            if (Program != null)
                Publish(new DeleteWeekProgramInvokedMessage(Program));
        }
    }

    /// <summary>
    /// Row of a day program (DayModel): shows its name (through DayProgramNameConverter), the
    /// selection and the edit/delete buttons of the model; the pencil publishes
    /// EditDayProgramMessage and the delete button DeleteDayProgramInvokedMessage for the day.
    /// </summary>
    public class DayProgramCell : SelectCell
    {
        public DayProgramCell()
        {
            // The paths are taken relative to the BindingContext, which is expected to be a
            // DayModel. nameof keeps the paths in step if those properties are renamed.
            this.SetBinding(IsSelectedProperty, nameof(DayModel.IsSelected));
            // Name passes through DayProgramNameConverter before it reaches Text.
            this.SetBinding(TextProperty, new Binding(nameof(DayModel.Name), converter: new DayProgramNameConverter()));
            this.SetBinding(IsEditableProperty, nameof(DayModel.CanEdit));
            this.SetBinding(IsDeletableProperty, nameof(DayModel.CanDelete));
        }

        /// <summary>
        /// This is null unless the BindingContext is a DayModel, and in that case both taps are
        /// ignored.
        /// </summary>
        public DayModel Day => BindingContext as DayModel;

        public override void OnEditTapped()
        {
            if (Day != null)
                Publish(new EditDayProgramMessage(Day));
        }

        /// <summary>
        /// The delete button shows only while CanDelete is true, through the binding above.
        /// </summary>
        public override void OnDeleteTapped()
        {
            if (Day != null)
                Publish(new DeleteDayProgramInvokedMessage(Day));
        }
    }
}
