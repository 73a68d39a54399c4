/*
 * Defines a clickable text run that executes its Command with CommandParameter when clicked with
 * the left mouse button. DecorationText is the string the run stands for. When the run loads and
 * its Text has no binding, Text is filled from DecorationText. Each change to DecorationText
 * raises DecorationTextChangedEvent so a parent can rebuild. StartIndex and Length are plain
 * properties that a containing RichTextBlock fills with the run's position in its own text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
namespace Peldabex.UI.Controls
{
    public class RichText : Run, ICommandSource
    {
        public RichText()
        {
            this.Loaded -= RichText_Loaded;
            this.Loaded += RichText_Loaded;
        }

        private void RichText_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the run re-enters the tree, so removing the click handler
            // first keeps it attached once and one click executes the command once.
            this.MouseLeftButtonDown -= RichText_MouseLeftButtonDown;
            this.MouseLeftButtonDown += RichText_MouseLeftButtonDown;

            // A run whose Text comes from a binding is left alone. Otherwise DecorationText
            // becomes the displayed text, which is how runs that RichTextBlock creates in code get
            // their text.
            BindingBase binding = BindingOperations.GetBinding(this, Run.TextProperty);

            if (binding == null)
            {
                this.Text = DecorationText;
            }

        }

        private void RichText_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (this.Command != null)
            {
                // The command runs with whatever CommandParameter holds at click time.
                this.Command.Execute(this.CommandParameter);
            }
        }

        #region Private Methods

        /// <summary>
        /// Coercion turns null into an empty string, so DecorationText never reads back as null.
        /// Setting null while the value is already empty leaves it unchanged, so no change event is
        /// raised.
        /// </summary>
        private static object CoerceText(DependencyObject d, object baseValue)
        {
            if (baseValue == null)
            {
                baseValue = string.Empty;
            }
            return baseValue;
        }


        //On change properties
        private static void OnDecorationTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by all instances, so it recovers the run from d,
            // and that run is the event's sender.
            RichText self = d as RichText;

            if (self != null && self.DecorationTextChangedEvent != null)
            {
                self.DecorationTextChangedEvent(d, new EventArgs());
            }
        }

        #endregion Private Methods

        #region Dependency properties
        public static readonly DependencyProperty CommandProperty =
                DependencyProperty.Register("Command", typeof(ICommand), typeof(RichText), new FrameworkPropertyMetadata((ICommand)null));

        //DecorationText DependencyProperty
        public static readonly DependencyProperty DecorationTextProperty =
           DependencyProperty.Register("DecorationText", typeof(string), typeof(RichText),
               new FrameworkPropertyMetadata(
                   string.Empty,
                   FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                   OnDecorationTextChanged,
                   CoerceText
               ));

        public static readonly DependencyProperty CommandParameterProperty =
               DependencyProperty.Register("CommandParameter", typeof(object), typeof(RichText), new FrameworkPropertyMetadata((object)null));

        public static readonly DependencyProperty CommandTargetProperty =
               DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(RichText), new FrameworkPropertyMetadata((IInputElement)null));
        #endregion

        public event EventHandler DecorationTextChangedEvent;

        /// <summary>
        /// Filled by RichTextBlock with the zero-based index of this run's text in the block's
        /// Text, and used there to order the runs.
        /// </summary>
        public int StartIndex { get; set; }

        /// <summary>
        /// Set by RichTextBlock to the character count of DecorationText at the time the block
        /// placed the run.
        /// </summary>
        public int Length { get; set; }

        public string DecorationText
        {
            get { return (string)GetValue(DecorationTextProperty); }
            set { SetValue(DecorationTextProperty, value); }
        }

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                this.SetValue(CommandProperty, value);
            }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }
    }
}
