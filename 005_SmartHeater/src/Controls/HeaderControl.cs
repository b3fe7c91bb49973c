/*
 * A title row that shows the bindable Title either in a label or, while editing, in an entry in
 * the same grid cell, with three icon buttons in auto-width columns to the right. HasEdit, HasAdd
 * and HasMenu only toggle button visibility. The add and menu buttons get their commands copied in
 * when AddCommand or MenuCommand change, and the edit button toggles SetEditing. _isEditing is the
 * shared state: it picks which of label and entry is visible, whether typed text is pushed into
 * Title, and whether a Title change overwrites the entry.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// A screen's title row under the MiniToolbar: the title in bold blue over the cell gradient,
    /// with optional buttons: edit (a pencil that switches the title into an entry; what is typed
    /// goes back through the Title binding, which is two-way), add (AddCommand) and menu
    /// (MenuCommand).
    /// </summary>
    public class HeaderControl : Grid
    {
        /// <summary>
        /// TwoWay is the default mode, so a binding on Title written without a mode still sends
        /// typed text back to its source.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            nameof(Title), typeof(string), typeof(HeaderControl), string.Empty, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((HeaderControl)bindable).UpdateTitle());

        /// <summary>
        /// The three Has flags only show or hide their button; the callbacks do not run for the
        /// default false.
        /// </summary>
        public static readonly BindableProperty HasMenuProperty = BindableProperty.Create(
            nameof(HasMenu), typeof(bool), typeof(HeaderControl), false,
            propertyChanged: (bindable, oldValue, newValue) => ((HeaderControl)bindable).UpdateButtons());

        public static readonly BindableProperty HasAddProperty = BindableProperty.Create(
            nameof(HasAdd), typeof(bool), typeof(HeaderControl), false,
            propertyChanged: (bindable, oldValue, newValue) => ((HeaderControl)bindable).UpdateButtons());

        public static readonly BindableProperty HasEditProperty = BindableProperty.Create(
            nameof(HasEdit), typeof(bool), typeof(HeaderControl), false,
            propertyChanged: (bindable, oldValue, newValue) => ((HeaderControl)bindable).UpdateButtons());

        /// <summary>
        /// The command is copied onto the button whenever it changes, and the button's TapCommand
        /// is what runs on a tap. A null value clears it.
        /// </summary>
        public static readonly BindableProperty MenuCommandProperty = BindableProperty.Create(
            nameof(MenuCommand), typeof(ICommand), typeof(HeaderControl), null,
            propertyChanged: (bindable, oldValue, newValue) => ((HeaderControl)bindable)._menuButton.TapCommand = (ICommand)newValue);

        public static readonly BindableProperty AddCommandProperty = BindableProperty.Create(
            nameof(AddCommand), typeof(ICommand), typeof(HeaderControl), null,
            propertyChanged: (bindable, oldValue, newValue) => ((HeaderControl)bindable)._addButton.TapCommand = (ICommand)newValue);

        readonly AppLabelLarge _titleLabel;
        readonly AppEntry _titleEntry;
        readonly SvgIconButton _editButton;
        readonly SvgIconButton _addButton;
        readonly SvgIconButton _menuButton;
        /// <summary>
        /// This becomes true only through SetEditing while HasEdit holds, and UpdateButtons clears
        /// it when HasEdit turns false.
        /// </summary>
        bool _isEditing;

        public HeaderControl()
        {
            MinimumHeightRequest = SizeConstants.HeaderHeight;
            // The horizontal padding is DefaultPadding and the vertical padding is half of it.
            Padding = new Thickness(SizeConstants.DefaultPadding, SizeConstants.DefaultPadding / 2);
            ColumnSpacing = SizeConstants.DefaultSpacing;
            // Column 0 takes the spare width for the title; columns 1 to 3 size to the edit, add
            // and menu buttons.
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto },
            };

            _titleLabel = new AppLabelLarge
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = ColorConstants.BlueTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            _titleEntry = new AppEntry
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = ColorConstants.BlueTextColor,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Entry)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            // Text is pushed only while editing, so the Text assignments in SetEditing and
            // UpdateTitle do not echo back into Title as edits.
            _titleEntry.TextChanged += (sender, e) =>
            {
                if (_isEditing)
                    Title = e.NewTextValue;
            };
            // The keyboard's done key ends editing. Title already holds the typed text from
            // TextChanged, so nothing more is saved here.
            _titleEntry.Completed += (sender, e) => SetEditing(false);

            // The pencil toggles editing; SetEditing still refuses to start it unless HasEdit is
            // true.
            _editButton = CreateButton("Pencil", new Command(() => SetEditing(!_isEditing)));
            // These two buttons start with no command; the AddCommand and MenuCommand callbacks
            // fill theirs in.
            _addButton = CreateButton("PlussIcon", null);
            _menuButton = CreateButton("MenuDots", null);

            // The gradient is added first, so it lies beneath the other children, and it spans all
            // four columns. Children[0] below refers to it.
            Children.Add(new CellGradient(), 0, 0);
            Grid.SetColumnSpan(Children[0], 4);
            Children.Add(_titleLabel, 0, 0);
            // The label and the entry share cell (0,0), and SetEditing keeps exactly one of them
            // visible.
            Children.Add(_titleEntry, 0, 0);
            Children.Add(_editButton, 1, 0);
            Children.Add(_addButton, 2, 0);
            Children.Add(_menuButton, 3, 0);

            // The flags' callbacks do not run for their false defaults, so this call is what hides
            // all three buttons at start.
            UpdateButtons();
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public bool HasMenu
        {
            get { return (bool)GetValue(HasMenuProperty); }
            set { SetValue(HasMenuProperty, value); }
        }

        public bool HasAdd
        {
            get { return (bool)GetValue(HasAddProperty); }
            set { SetValue(HasAddProperty, value); }
        }

        public bool HasEdit
        {
            get { return (bool)GetValue(HasEditProperty); }
            set { SetValue(HasEditProperty, value); }
        }

        public ICommand MenuCommand
        {
            get { return (ICommand)GetValue(MenuCommandProperty); }
            set { SetValue(MenuCommandProperty, value); }
        }

        public ICommand AddCommand
        {
            get { return (ICommand)GetValue(AddCommandProperty); }
            set { SetValue(AddCommandProperty, value); }
        }

        /// <summary>Whether the title is shown in its entry for editing.</summary>
        public bool IsEditing => _isEditing;

        /// <summary>Switches between showing the title and editing it (only while HasEdit).</summary>
        public void SetEditing(bool editing)
        {
            // With HasEdit false, SetEditing(true) acts like SetEditing(false).
            _isEditing = editing && HasEdit;
            // The entry is refreshed from Title before it is shown. Because _isEditing is already
            // set, the TextChanged this raises writes the same Title back, and an equal value
            // changes nothing.
            _titleEntry.Text = Title;
            _titleEntry.IsVisible = _isEditing;
            _titleLabel.IsVisible = !_isEditing;
            // Focus moves input into the entry so typing can start at once.
            if (_isEditing)
                _titleEntry.Focus();
        }

        /// <summary>
        /// Builds a medium square, end-aligned icon button from the named resource; the command may
        /// be null.
        /// </summary>
        static SvgIconButton CreateButton(string icon, ICommand command)
        {
            return new SvgIconButton
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = SizeConstants.IconSizeMedium,
                WidthRequest = SizeConstants.IconSizeMedium,
                SvgResource = ResourceLoader.GetResourcePath(icon),
                TapCommand = command
            };
        }

        void UpdateTitle()
        {
            // The label always follows Title, but the entry follows it only outside editing, so
            // text being typed is not replaced.
            _titleLabel.Text = Title;
            if (!_isEditing)
                _titleEntry.Text = Title;
        }

        void UpdateButtons()
        {
            _editButton.IsVisible = HasEdit;
            _addButton.IsVisible = HasAdd;
            _menuButton.IsVisible = HasMenu;
            // Turning HasEdit off during an edit closes the entry and shows the label again.
            if (!HasEdit && _isEditing)
                SetEditing(false);
        }
    }
}
