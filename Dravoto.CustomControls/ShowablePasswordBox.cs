/*
 * Lets the user enter a password either masked in a PasswordBox or as plain text in a TextBox,
 * switching the shown part with ShowPassword while Password stays the one stored value. Edits in a
 * part flow up into Password, and changes made to Password in code flow down into the shown part;
 * two flags stop each direction from echoing back. The hidden part is not updated while hidden, so
 * every switch copies Password into the part being shown. Mouse and focus handlers pass focus to
 * the shown part and select its text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Dravoto.CustomControls
{
  public class ShowablePasswordBox : Control
  {
    private const string PART_passwordText = "PART_Text";
    private const string PART_passwordAsterisk = "PART_Asterisk";

    /// <summary>
    /// Binds two-way by default, so a binding picks up typed changes without setting Mode.
    /// </summary>
    public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register(
      nameof(Password),
      typeof (string),
      typeof (ShowablePasswordBox),
      new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPasswordChanged));

    /// <summary>
    /// Обработчик события изменения свойства Password
    /// </summary>
    private static void OnPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (ShowablePasswordBox) d;
      if (control == null)
        return;

      // A change that came from typing is already in the part, so only the flag is reset and
      // nothing is written back.
      if (control.PasswordChangedByInput)
        control.PasswordChangedByInput = false;
      else
      {
        // Changes from code go only to the shown part. PasswordChangedManually makes that part's
        // change handler ignore the write, which would otherwise set Password again.
        if (control.ShowPassword)
        {
          if (control.TextBox != null)
          {
            control.PasswordChangedManually = true;
            control.TextBox.Text = (string) e.NewValue;
            control.PasswordChangedManually = false;
          }
        }
        else
        {
          if (control.PasswordBox != null)
          {
            control.PasswordChangedManually = true;
            control.PasswordBox.Password = (string) e.NewValue;
            control.PasswordChangedManually = false;
          }
        }
      }
    }

    public static DependencyProperty ShowPasswordProperty =
      DependencyProperty.Register(
        nameof(ShowPassword),
        typeof(bool),
        typeof(ShowablePasswordBox),
        new PropertyMetadata(false, OnShowPasswordChanged));

    /// <summary>
    /// Обработчик события изменения свойства ShowPassword
    /// </summary>
    private static void OnShowPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var passwordBox = (ShowablePasswordBox)d;
      // Swaps which part is visible and fills the newly shown one from Password under the same
      // guard flag, since it was not kept current while hidden.
      if ((bool)e.NewValue)
      {
        if (passwordBox.PasswordBox != null)
        {
          passwordBox.PasswordBox.Visibility = Visibility.Collapsed;
        }

        if (passwordBox.TextBox != null)
        {
          passwordBox.TextBox.Visibility = Visibility.Visible;
          passwordBox.PasswordChangedManually = true;
          passwordBox.TextBox.Text = passwordBox.Password;
          passwordBox.PasswordChangedManually = false;
        }
      }
      else
      {
        if (passwordBox.PasswordBox != null)
        {
          passwordBox.PasswordBox.Visibility = Visibility.Visible;
          passwordBox.PasswordChangedManually = true;
          passwordBox.PasswordBox.Password = passwordBox.Password;
          passwordBox.PasswordChangedManually = false;
        }

        if (passwordBox.TextBox != null)
        {
          passwordBox.TextBox.Visibility = Visibility.Collapsed;
        }
      }
    }

    public string Password
    {
      get { return (string)GetValue(PasswordProperty); }
      set { SetValue(PasswordProperty, value); }
    }

    public bool ShowPassword
    {
      get { return (bool)GetValue(ShowPasswordProperty); }
      set { SetValue(ShowPasswordProperty, value); }
    }

    private PasswordBox PasswordBox { get; set; }

    private TextBox TextBox { get; set; }

    /// <summary>
    /// Set by the part handlers just before they write Password and cleared by OnPasswordChanged;
    /// PasswordChangedManually is true only while this class writes into a part.
    /// </summary>
    private bool PasswordChangedByInput { get; set; }

    private bool PasswordChangedManually { get; set; }

    public ShowablePasswordBox()
    {
      // Handlers are added with handledEventsToo set, so they still run when the inner TextBox or
      // PasswordBox has already handled the event.
      DefaultStyleKey = typeof(ShowablePasswordBox);
      AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(SelectivelyIgnoreMouseButton), true);
      AddHandler(GotKeyboardFocusEvent, new RoutedEventHandler(SelectAllText), true);
      AddHandler(MouseDoubleClickEvent, new RoutedEventHandler(SelectAllText), true);
      AddHandler(GotFocusEvent, new RoutedEventHandler(ShowablePasswordBox_GotFocus), true);
    }

    public override void OnApplyTemplate()
    {
      // Removes handlers from the old parts first, so a reapplied template does not keep them.
      UnsubscribeFromTemplatePartEvents();
      base.OnApplyTemplate();
      PasswordBox = GetTemplateChild(PART_passwordAsterisk) as PasswordBox;
      if (PasswordBox != null)
      {
        if (ShowPassword)
        {
          PasswordBox.Visibility = Visibility.Collapsed;
        }
        else
        {
          PasswordBox.Visibility = Visibility.Visible;
        }
      }

      TextBox = GetTemplateChild(PART_passwordText) as TextBox;
      if (TextBox != null)
      {
        if (ShowPassword)
        {
          TextBox.Visibility = Visibility.Visible;
        }
        else
        {
          TextBox.Visibility = Visibility.Collapsed;
        }
      }

      // Changes made before the template existed found no part to fill, so the current value is
      // pushed once now. The flags are off and the part handlers are not yet attached, so nothing
      // echoes back.
      if (!string.IsNullOrEmpty(Password)) OnPasswordChanged(this, new DependencyPropertyChangedEventArgs(PasswordProperty, Password, Password));

      SubscribeToTemplatePartEvents();
    }

    #region EventHandler

    private void UnsubscribeFromTemplatePartEvents()
    {
      if (PasswordBox != null)
      {
        PasswordBox.PasswordChanged -= PasswordBoxPasswordChanged;
      }
      if (TextBox != null)
      {
        TextBox.TextChanged -= TextBoxTextChanged;
      }
    }

    private void SubscribeToTemplatePartEvents()
    {
      if (PasswordBox != null)
      {
        PasswordBox.PasswordChanged += PasswordBoxPasswordChanged;
      }
      if (TextBox != null)
      {
        TextBox.TextChanged += TextBoxTextChanged;
      }
    }

    /// <summary>
    /// Text typed into the TextBox becomes the new Password, while writes made by this class are
    /// skipped through PasswordChangedManually.
    /// </summary>
    private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
    {
      var textBox = (TextBox) sender;
      if (textBox == null)
        return;
      if (PasswordChangedManually)
        return;
      PasswordChangedByInput = true;
      Password = textBox.Text;
    }

    private void PasswordBoxPasswordChanged(object sender, RoutedEventArgs e)
    {
      var passwordBox = (PasswordBox) sender;
      if (passwordBox == null)
        return;
      if (PasswordChangedManually)
        return;
      PasswordChangedByInput = true;
      Password = passwordBox.Password;
    }

    #endregion

    #region UI

    /// <summary>
    /// Acts only when the event started on the control itself, not on one of its parts, and selects
    /// all text in whichever part is showing.
    /// </summary>
    private static void SelectAllText(object sender, RoutedEventArgs e)
    {
      var passwordBox = e.OriginalSource as ShowablePasswordBox;
      if (passwordBox != null)
      {
        if (passwordBox.ShowPassword)
        {
          passwordBox.TextBox.SelectAll();
        }
        else
        {
          passwordBox.PasswordBox.SelectAll();
        }
      }
    }

    /// <summary>
    /// Walks up from the clicked element to the enclosing ShowablePasswordBox. If focus is not yet
    /// inside it, the click only focuses the control and is marked handled, so the GotFocus handler
    /// can pass focus to the shown part. Once focus is inside, clicks reach the part as usual. A
    /// source that is no UIElement ends the walk at once.
    /// </summary>
    private static void SelectivelyIgnoreMouseButton(object sender, MouseButtonEventArgs e)
    {
      DependencyObject dependencyObject = e.OriginalSource as UIElement;
      while (dependencyObject != null && !(dependencyObject is ShowablePasswordBox))
      {
        dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
      }
      if (dependencyObject != null)
      {
        var passwordBox = (ShowablePasswordBox) dependencyObject;
        if (!passwordBox.IsKeyboardFocusWithin)
        {
          passwordBox.Focus();
          e.Handled = true;
        }
      }
    }

    /// <summary>
    /// Forwards focus to whichever part matches ShowPassword.
    /// </summary>
    private void ShowablePasswordBox_GotFocus(object sender, RoutedEventArgs e)
    {
      var passwordBox = (ShowablePasswordBox) sender;
      if (ShowPassword)
      {
        if (passwordBox.TextBox != null)
        {
          passwordBox.TextBox.Focus();
        }
      }
      else
      {
        if (passwordBox.PasswordBox != null)
        {
          passwordBox.PasswordBox.Focus();
        }
      }
    }

    #endregion
  }
}
