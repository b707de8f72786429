/*
 * Tracks whether a TextBox is in the middle of an IME composition. Setting TrackImeComposition to
 * true on a TextBox hooks TextCompositionManager's preview start, update and input events. Start
 * and update set IsImeComposing to true, and the final text input sets it back to false. Because
 * IsImeComposing inherits, elements inside the TextBox's tree can read the same value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DraroDex.Plugins.Logic.Common.Common.Helper
{
    public static class ImeCompositionBehavior
    {
        // 1) AttachedProperty “TrackImeComposition”
        public static readonly DependencyProperty TrackImeCompositionProperty =
            DependencyProperty.RegisterAttached(
                "TrackImeComposition",
                typeof(bool),
                typeof(ImeCompositionBehavior),
                new UIPropertyMetadata(false, OnTrackImeCompositionChanged));

        public static void SetTrackImeComposition(DependencyObject obj, bool value) =>
            obj.SetValue(TrackImeCompositionProperty, value);

        public static bool GetTrackImeComposition(DependencyObject obj) =>
            (bool)obj.GetValue(TrackImeCompositionProperty);

        /// <summary>
        /// Only TextBox targets are handled; on any other element the property is stored but
        /// nothing is hooked. Setting it to false removes the same three handlers.
        /// </summary>
        private static void OnTrackImeCompositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox tb)
            {
                if ((bool)e.NewValue)
                {
                    TextCompositionManager.AddPreviewTextInputStartHandler(
                        tb, OnImeStart);
                    TextCompositionManager.AddPreviewTextInputUpdateHandler(
                        tb, OnImeUpdate);
                    TextCompositionManager.AddPreviewTextInputHandler(
                        tb, OnImeCommit);
                }
                else
                {
                    TextCompositionManager.RemovePreviewTextInputStartHandler(
                        tb, OnImeStart);
                    TextCompositionManager.RemovePreviewTextInputUpdateHandler(
                        tb, OnImeUpdate);
                    TextCompositionManager.RemovePreviewTextInputHandler(
                        tb, OnImeCommit);
                }
            }
        }

        /// <summary>
        /// The handlers cast the sender to TextBox without checking, which holds because they are
        /// only ever attached to a TextBox.
        /// </summary>
        private static void OnImeStart(
            object sender, TextCompositionEventArgs e) =>
            SetIsImeComposing((TextBox)sender, true);

        /// <summary>
        /// Each update during composition keeps the flag true.
        /// </summary>
        private static void OnImeUpdate(
            object sender, TextCompositionEventArgs e) =>
            SetIsImeComposing((TextBox)sender, true);

        /// <summary>
        /// PreviewTextInput also fires for ordinary typing that does not use the IME, so the flag
        /// ends up false after any committed input.
        /// </summary>
        private static void OnImeCommit(
            object sender, TextCompositionEventArgs e) =>
            SetIsImeComposing((TextBox)sender, false);

        // 2) AttachedProperty “IsImeComposing”
        public static readonly DependencyProperty IsImeComposingProperty =
            DependencyProperty.RegisterAttached(
                "IsImeComposing",
                typeof(bool),
                typeof(ImeCompositionBehavior),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.Inherits)); // ← ここ重要

        /// <summary>
        /// Called by the composition handlers on the TextBox itself; the inherited value then flows
        /// down to its descendants.
        /// </summary>
        public static void SetIsImeComposing(DependencyObject obj, bool value) =>
            obj.SetValue(IsImeComposingProperty, value);

        public static bool GetIsImeComposing(DependencyObject obj) =>
            (bool)obj.GetValue(IsImeComposingProperty);
    }
}
