/*
 * Shows a combo box whose template has an image and a text box for the edit area, mirrored from
 * EditableImage and EditableText. Text flows both ways: property changes are pushed into the text
 * box, and the box writes its text back when it loses focus. TextCangedManual tracks whether the
 * user is editing: focus sets it and losing focus clears it, while setting it from code moves
 * focus into or out of the box. The parts are found in OnApplyTemplate, and every change callback
 * acts only once they exist.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

#endregion

namespace Dravoto.CustomControls
{
    public class ComboBoxEditWithImg : ComboBox
    {
        #region Constants

        private const string PART_EditableImage = "PART_EditableImage";
        private const string PART_EditableText = "PART_EditableText";

        #endregion

        #region UI Controls

        /// <summary>
        /// Set by OnApplyTemplate and null before that, which the change callbacks check.
        /// </summary>
        internal TextBox EditableTextPart { get; set; }
        internal Image EditableImagePart { get; set; }

        #endregion

        #region Dependency Properties

        #region EditableImage Dependency Property

        /// <summary>
        /// Copied into the template image in OnApplyTemplate and on each later change.
        /// </summary>
        public BitmapSource EditableImage
        {
            get { return (BitmapSource) GetValue(EditableImageProperty); }
            set { SetValue(EditableImageProperty, value); }
        }

        public static readonly DependencyProperty EditableImageProperty
            = DependencyProperty.Register("EditableImage", typeof(BitmapSource), typeof(ComboBoxEditWithImg),
                                          new PropertyMetadata(null, OnEditableImagePropertyChanged));

        /// <summary>
        /// Before the template is applied the part is null and the value is only stored;
        /// OnApplyTemplate copies it across later.
        /// </summary>
        private static void OnEditableImagePropertyChanged(DependencyObject c, DependencyPropertyChangedEventArgs e)
        {
            var comboBoxEditWithImg = c as ComboBoxEditWithImg;

            if (comboBoxEditWithImg != null)
            {
                if (comboBoxEditWithImg.EditableImagePart != null)
                {
                    comboBoxEditWithImg.EditableImagePart.Source = (BitmapSource) e.NewValue;
                }
            }
        }

        #endregion

        #region EditableText Dependency Property

        /// <summary>
        /// Typed text reaches this property only when the text box loses focus, not on each
        /// keystroke.
        /// </summary>
        public string EditableText
        {
            get { return (string) GetValue(EditableTextProperty); }
            set { SetValue(EditableTextProperty, value); }
        }

        public static readonly DependencyProperty EditableTextProperty =
            DependencyProperty.Register("EditableText", typeof(string), typeof(ComboBoxEditWithImg),
                                        new PropertyMetadata(string.Empty, OnEditableTextPropertyChanged));

        /// <summary>
        /// Writes to the box only when the text differs, so the write-back from LostFocus, which
        /// sets this property to the box's own text, does not loop. While editing is marked and the
        /// box lacks focus, the box is focused and the caret is put at the end; for example, text
        /// "abc" gives SelectionStart 3.
        /// </summary>
        private static void OnEditableTextPropertyChanged(DependencyObject c, DependencyPropertyChangedEventArgs e)
        {
            var comboBoxEditWithImg = c as ComboBoxEditWithImg;

            if (comboBoxEditWithImg != null)
            {
                if (comboBoxEditWithImg.EditableTextPart != null)
                {
                    if (comboBoxEditWithImg.EditableTextPart.Text != (string) e.NewValue)
                    {
                        comboBoxEditWithImg.EditableTextPart.Text = (string) e.NewValue;

                        if (comboBoxEditWithImg.TextCangedManual)
                        {
                            if (!comboBoxEditWithImg.EditableTextPart.IsFocused)
                            {
                                comboBoxEditWithImg.EditableTextPart.Focus();
                                comboBoxEditWithImg.EditableTextPart.SelectionStart =
                                    comboBoxEditWithImg.EditableTextPart.Text.Length;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region TextCangedManual Dependency Property

        /// <summary>
        /// Kept true while the text box has focus by the two focus handlers; code can also set it
        /// to move focus.
        /// </summary>
        public bool TextCangedManual
        {
            get { return (bool) GetValue(TextCangedManualProperty); }
            set { SetValue(TextCangedManualProperty, value); }
        }

        public static readonly DependencyProperty TextCangedManualProperty =
            DependencyProperty.Register("TextCangedManual", typeof(bool), typeof(ComboBoxEditWithImg),
                                        new PropertyMetadata(false, OnTextCangedManualPropertyChanged));

        /// <summary>
        /// False moves focus from the text box to the image part; true focuses the box and puts the
        /// caret after the last character. Each branch acts only when focus is not already where
        /// the new value wants it, so the focus handlers setting the same value cause no extra
        /// focus changes.
        /// </summary>
        private static void OnTextCangedManualPropertyChanged(DependencyObject c, DependencyPropertyChangedEventArgs e)
        {
            var comboBoxEditWithImg = c as ComboBoxEditWithImg;

            if (comboBoxEditWithImg != null)
            {
                if (!(bool) e.NewValue)
                {
                    if (comboBoxEditWithImg.EditableTextPart != null)
                    {
                        if (comboBoxEditWithImg.EditableTextPart.IsFocused)
                        {
                            comboBoxEditWithImg.EditableImagePart.Focus();
                        }
                    }
                }
                else
                {
                    if (comboBoxEditWithImg.EditableTextPart != null)
                    {
                        if (!comboBoxEditWithImg.EditableTextPart.IsFocused)
                        {
                            comboBoxEditWithImg.EditableTextPart.Focus();
                            comboBoxEditWithImg.EditableTextPart.SelectionStart =
                                comboBoxEditWithImg.EditableTextPart.Text.Length;
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

        #region TemplateParts

        /// <summary>
        /// Fetches both parts and copies the current property values into them, since the change
        /// callbacks ignored values set before the parts existed. The focus handlers keep
        /// TextCangedManual and EditableText in step with the user's editing.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            EditableTextPart = GetTemplateChild(PART_EditableText) as TextBox;
            EditableImagePart = GetTemplateChild(PART_EditableImage) as Image;

            if (EditableImage != null)
            {
                EditableImagePart.BeginInit();
                EditableImagePart.Source = EditableImage;
                EditableImagePart.EndInit();
            }

            EditableTextPart.Text = EditableText;

            EditableTextPart.GotFocus += EditableTextPart_GotFocus;
            EditableTextPart.LostFocus += EditableTextPart_LostFocus;
        }

        /// <summary>
        /// Commits the typed text before ending the editing state; the text callback then finds the
        /// two texts equal and leaves the box alone.
        /// </summary>
        private void EditableTextPart_LostFocus(object sender, RoutedEventArgs e)
        {
            if (EditableText != EditableTextPart.Text)
            {
                EditableText = EditableTextPart.Text;
            }

            if (TextCangedManual)
            {
                TextCangedManual = false;
            }
        }

        /// <summary>
        /// Entering the box marks editing; the guard avoids setting a value that is already true.
        /// </summary>
        private void EditableTextPart_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!TextCangedManual)
            {
                TextCangedManual = true;
            }
        }

        #endregion
    }
}
