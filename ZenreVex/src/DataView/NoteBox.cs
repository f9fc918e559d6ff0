/*
 * Rich text note editor that hosts hand views inline among typed text. Hands arrive by drag and
 * drop or through InsertHand, which wraps each hand in a view. The view goes near the given text
 * position, or at the end of the first paragraph when there is no position. When each view loads,
 * the box and its document widen to fit the views in that first paragraph. Key presses, drops and
 * right clicks mark the note dirty. Key presses and SetDocument recompute IsEmpty, and changes to
 * it reach IsEmptyChanged subscribers through the property callback.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenreVex.DataView
{
    public class NoteBox : RichTextBox
    {
        public static readonly DependencyProperty IsEmptyProperty;
        public static readonly DependencyProperty HeronameProperty;
        /// <summary>
        /// Set by key presses, right clicks and drops; nothing in this class clears it.
        /// </summary>
        public bool IsDirty;

        public NoteBox()
        {
            AllowDrop = true;
            // The text box handles drags and keys itself, so the handlers also take handled events.
            AddHandler(DropEvent, new DragEventHandler(HandViewInNote_Drop), true);
            AddHandler(DragOverEvent, new DragEventHandler(HandViewInNote_DragOver), true);
            AddHandler(KeyDownEvent, new KeyEventHandler(NoteBox_KeyDown), true);
            PreviewKeyDown += NoteBox_PreviewKeyDown;
            MouseRightButtonDown += NoteBox_MouseRightButtonDown;
        }

        private void NoteBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        public bool IsEmpty
        {
            get => (bool)GetValue(IsEmptyProperty);
            set => SetValue(IsEmptyProperty, value);
        }

        public string Heroname
        {
            get => (string)GetValue(HeronameProperty);
            set => SetValue(HeronameProperty, value);
        }

        public event Action<NoteBox> IsEmptyChanged;

        /// <summary>
        /// The getter has a side effect: if the document has no paragraph, it appends an empty one,
        /// so callers can always add inlines to the result.
        /// </summary>
        public Paragraph RootPar
        {
            get
            {
                var par = Document.Blocks.OfType<Paragraph>().FirstOrDefault();
                if (par == null)
                {
                    par = new Paragraph();
                    Document.Blocks.Add(par);
                }

                return par;
            }
        }

        private void HandViewInNote_Drop(object sender, DragEventArgs e)
        {
            var hand = e.GetDragData<Hand>();
            if (hand != null)
            {
                // With snapping on, the nearest text position to the drop point is taken and moved
                // one insertion position forward; at the document end that move gives null, and
                // InsertHand then appends to the first paragraph.
                var pointer = GetPositionFromPoint(e.GetPosition(this), true).GetNextInsertionPosition(LogicalDirection.Forward);

                InsertHand(hand, pointer);
                IsDirty = true;
            }
        }

        private void HandViewInNote_DragOver(object sender, DragEventArgs e)
        {
            // Marking the event handled keeps the text box's own drag handling from replacing the
            // effect set here.
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        public void InsertHand(Hand hand, TextPointer pointer)
        {
            var handView = new HandView(hand, Heroname, null, null, true, true);

            var run = new Run();

            // This branch covers a pointer inside an inline; the view goes right after that inline
            // and the caret is left where it was.
            if (pointer != null && pointer.Paragraph != null && pointer.Parent is Inline para)
            {
                pointer.Paragraph.Inlines.InsertAfter(para, new InlineUIContainer(handView));
            }
            else if (pointer == null || pointer.Paragraph == null)
            {
                // An empty run and a line break come before the view, so the caret can sit in a
                // text line above it.
                RootPar.Inlines.Add(run);
                RootPar.Inlines.Add(new LineBreak());
                RootPar.Inlines.Add(new InlineUIContainer(handView));
                Focus();
                CaretPosition = run.ContentStart;
            }
            else
            {
                // Reaching here means the pointer's parent is the paragraph itself, so the run and
                // line break are added before the view.
                if (!(pointer.Parent is Inline))
                {
                    pointer.Paragraph.Inlines.Add(run);
                    pointer.Paragraph.Inlines.Add(new LineBreak());
                }

                // Passing the view directly works because the inline collection wraps a UI element
                // in its own container.
                pointer.Paragraph.Inlines.Add(handView);
                Focus();
                CaretPosition = run.ContentStart;
            }

            handView.Loaded += HandView_Loaded;
            handView.MouseEnter += HandView_MouseEnter;

            IsEmpty = false;
        }

        private void HandView_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void HandView_Loaded(object sender, RoutedEventArgs e)
        {
            var handView = (HandView)sender;
            // The handler removes itself, so the width adjustment runs once per loaded view.
            handView.Loaded -= HandView_Loaded;

            AdjustMinWidthToHandViews();
        }

        public void SetCaretAfterFirstBlock()
        {
            DispatcherHelper.Invoke(() => { Focus(); }, DispatcherPriority.Input);
            var firstPar = Document.Blocks.FirstBlock.Cast<Paragraph>();
            CaretPosition = firstPar.Inlines.FirstInline != null ? firstPar.Inlines.FirstInline.ContentEnd : firstPar.ContentEnd;
        }

        public void SetCaretBeforeFirstBlock()
        {
            DispatcherHelper.Invoke(() => { Focus(); }, DispatcherPriority.Input);

            if (!(Document.Blocks.FirstBlock is Paragraph para))
            {
                return;
            }

            if (para.Inlines.FirstInline != null)
            {
                CaretPosition = para.Inlines.FirstInline.ElementStart;
            }
            else
            {
                CaretPosition = para.ContentStart;
            }
        }

        private void NoteBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Handled keys reach here too (see constructor), so edits the text box processes
            // itself still refresh IsEmpty.
            IsEmpty = Document.IsEmpty(2);
            IsDirty = true;
        }

        public void AdjustMinWidthToHandViews()
        {
            // Only views in the first paragraph count. Measuring with infinite space gives each
            // view's natural width.
            foreach (var handView in RootPar.Inlines.OfType<InlineUIContainer>().Where(x => x.Child is HandView).Select(x => x.Child.Cast<HandView>()))
            {
                handView.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                // The 15 adds a margin. Example: with MinWidth 0 and a view 300 wide, MinWidth
                // becomes 315; a second view 250 wide leaves it at 315.
                MinWidth = Math.Max(MinWidth, handView.DesiredSize.Width + 15);
            }

            Document.MinPageWidth = MinWidth;
            // An unset (NaN) page width takes MinWidth; a set one only grows. With MinWidth 315, a
            // page width of 400 stays 400.
            if (double.IsNaN(Document.PageWidth))
            {
                Document.PageWidth = MinWidth;
            }
            else
            {
                Document.PageWidth = Math.Max(MinWidth, Document.PageWidth);
            }

            // Raises MaxPageWidth when needed so it is never below MinPageWidth.
            Document.MaxPageWidth = Math.Max(Document.MaxPageWidth, Document.MinPageWidth);
        }

        public void RaiseIsEmptyChanged()
        {
            IsEmptyChanged?.Invoke(this);
        }

        private static void OnIsEmptyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // WPF calls this after IsEmpty changes, and the change is forwarded to IsEmptyChanged
            // subscribers.
            if (e.NewValue != e.OldValue)
            {
                (d as NoteBox).RaiseIsEmptyChanged();
            }
        }

        public bool GetIsEmpty()
        {
            return Document.IsEmpty(2);
        }

        public FlowDocument SetDocument(FlowDocument doc)
        {
            // Replacing the document does not go through the key handler, so IsEmpty is recomputed
            // here. The same document is returned.
            Document = doc;
            IsEmpty = doc.IsEmpty(2);
            return doc;
        }

        static NoteBox()
        {
            // A new box starts as empty. Heroname defaults to null and is passed to each hand view
            // this box creates.
            IsEmptyProperty = DependencyProperty.Register("IsEmpty", typeof(bool), typeof(NoteBox), new PropertyMetadata(true, OnIsEmptyChange));
            HeronameProperty = DependencyProperty.Register("Heroname", typeof(string), typeof(NoteBox), new PropertyMetadata(null));
        }

        void NoteBox_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            IsDirty = true;
        }
    }
}
