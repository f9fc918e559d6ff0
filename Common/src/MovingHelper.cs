/*
 * Lets a WPF element or window be dragged with the mouse, configured through attached properties.
 * Setting Enabled to true hooks Loaded, and on Loaded the left, right and preview flags are read
 * once to decide which mouse handlers get wired. Mouse down arms a drag and records the cursor
 * position. Each move while the configured button is held shifts the element by the cursor step,
 * in the way ContainerType selects, and can raise Moved for each step. Mouse up releases capture
 * and, if anything moved, raises Moved once with the total offset; all elements share the drag
 * state in the static fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common
{
    public static class MovingHelper
    {
        /// <summary>
        /// Direct routing means Moved is raised only on the dragged element itself and does not
        /// bubble; AddMovedHandler and RemoveMovedHandler let XAML attach handlers to it.
        /// </summary>
        public static readonly RoutedEvent MovedEvent = EventManager.RegisterRoutedEvent("Moved", RoutingStrategy.Direct, typeof(MovedEventHandler), typeof(MovingHelper));

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(MovingHelper),
            new UIPropertyMetadata(false, (d, e) =>
            {
                // Only a true value does anything here: setting Enabled back to false removes no
                // handlers, but OnMouseDown then returns early because it checks Enabled on every
                // press.
                var el = (FrameworkElement)d;
                // Wiring waits for Loaded, so the flags must be set before the element loads; if
                // Enabled becomes true after Loaded has already fired, nothing is wired until the
                // element loads again.
                if ((bool)e.NewValue)
                    el.Loaded += (s, e1) =>
                    {
                        // Preview subscription is chosen per button: right takes precedence over
                        // left, and the non-preview right branch runs only when preview is off.
                        if (GetSubsribeOnPreviewEvents(el))
                        {
                            if (GetMoveByRightMouse(el))
                            {
                                el.PreviewMouseRightButtonDown += OnMouseDown;
                                el.PreviewMouseRightButtonUp += OnMouseUp;
                                el.PreviewMouseMove += OnMouseMove;
                            }
                            else if (GetMoveByLeftMouse(el))
                            {
                                el.PreviewMouseLeftButtonDown += OnMouseDown;
                                el.PreviewMouseLeftButtonUp += OnMouseUp;
                                el.PreviewMouseMove += OnMouseMove;
                            }
                        }
                        else if (GetMoveByRightMouse(el))
                        {
                            el.MouseRightButtonDown += OnMouseDown;
                            el.MouseRightButtonUp += OnMouseUp;
                            el.MouseMove += OnMouseMove;
                        }
                        // This left-button block runs whether or not preview subscription is on.
                        if (GetMoveByLeftMouse(el))
                        {
                            el.MouseLeftButtonDown += OnMouseDown;
                            el.MouseLeftButtonUp += OnMouseUp;
                            // When both buttons are enabled, the right-button branch above has
                            // already added MouseMove, so it is skipped here to avoid a second
                            // subscription.
                            if (!GetMoveByRightMouse(el))
                                el.MouseMove += OnMouseMove;
                        }
                    };
            }));
        public static readonly DependencyProperty MoveByLeftMouseProperty = DependencyProperty.RegisterAttached("MoveByLeftMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        public static readonly DependencyProperty MoveByRightMouseProperty = DependencyProperty.RegisterAttached("MoveByRightMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        /// <summary>
        /// The default is Grid, so an element moves by its Margin unless another container type is
        /// set.
        /// </summary>
        public static readonly DependencyProperty ContainerTypeProperty = DependencyProperty.RegisterAttached("ContainerType", typeof(ContainerTypes), typeof(MovingHelper), new UIPropertyMetadata(ContainerTypes.Grid));

        /// <summary>
        /// Захватывать мышь, до её поднятия
        /// </summary>
        public static readonly DependencyProperty AllowCaptureMouseProperty = DependencyProperty.RegisterAttached("AllowCaptureMouse", typeof(bool), typeof(MovingHelper), new UIPropertyMetadata(true));
        public static readonly DependencyProperty MarginRestrictionProperty = DependencyProperty.RegisterAttached("MarginRestriction", typeof(MarginRestrictionTypes), typeof(MovingHelper), new PropertyMetadata(MarginRestrictionTypes.None));

        /// <summary>
        /// Подписываться на PreviewMouse* вместо Mouse*
        /// </summary>
        public static readonly DependencyProperty SubsribeOnPreviewEventsProperty = DependencyProperty.RegisterAttached("SubsribeOnPreviewEvents", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));
        /// <summary>
        /// When true, Moved fires on every move step with that step's delta; when false, it fires
        /// once on mouse up with the accumulated delta.
        /// </summary>
        public static readonly DependencyProperty PublishBoolEventContinuoslyProperty = DependencyProperty.RegisterAttached("PublishBoolEventContinuosly", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

        /// <summary>
        /// The condition is checked only on mouse down; null means no extra check, and a false
        /// result leaves the drag unarmed.
        /// </summary>
        public static readonly DependencyProperty ConditionProperty = DependencyProperty.RegisterAttached("Condition", typeof(Func<bool>), typeof(MovingHelper), new PropertyMetadata(null));
        #region private

        #region Fields

        /// <summary>
        /// Суммарное смещение с момента нажатия кнопки мыши
        /// </summary>
        private static Point movedDelta;

        /// <summary>
        /// Последнее положение курсора
        /// </summary>
        private static Point lastMousePosition;

        /// <summary>
        /// флаг - инициировано движение
        /// </summary>
        private static bool isMovingStarted;

        /// <summary>
        /// флаг - было движение
        /// </summary>
        private static bool wasMoved;
        
        #endregion

        #region Component

        /// <summary>
        /// обработчик события MouseDown
        /// </summary>
        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = sender as UIElement;
            // Mouse down is the only handler that checks Enabled and Condition; move and up rely
            // on isMovingStarted being set here.
            if (!GetEnabled(element)) return;
            if (GetCondition(element) != null)
            {
                if (!GetCondition(element)()) return;
            }

            // Capture keeps move and up events coming to this element when the cursor leaves its
            // bounds during a fast drag.
            if (GetAllowCaptureMouse(element)) // перехватывать нажатые кнопки мыши
                element.CaptureMouse();
            // Each move step's delta is measured from this position, so a drag starts with no
            // jump.
            lastMousePosition = MousePositionProvider.GetMousePositionOnScreen();
            movedDelta = new Point(); //Перемещения нет
            isMovingStarted = true; //Движение инициализировано
        }

        /// <summary>
        /// обработчик события MouseMove
        /// </summary>
        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var position = MousePositionProvider.GetMousePositionOnScreen();
            var obj = (DependencyObject)sender;
            // The button state is read live from Mouse, so clearing MoveByLeftMouse or
            // MoveByRightMouse stops dragging at once even though the handlers stay subscribed.
            var buttonPressed = (GetMoveByLeftMouse(obj) && Mouse.LeftButton == MouseButtonState.Pressed)
                || (GetMoveByRightMouse(obj) && Mouse.RightButton == MouseButtonState.Pressed);

            // Moves without an armed drag still fall through to the position update at the end.
            if (buttonPressed && isMovingStarted)
            {
                wasMoved = true;

                // Example: the drag starts at (100,50) and the cursor moves to (104,47), so dx = 4
                // and dy = -3; on the next move, to (110,47), dx = 6 and dy = 0.
                var dx = position.X - lastMousePosition.X;
                var dy = position.Y - lastMousePosition.Y;

                var element = (FrameworkElement)sender;
                switch (GetContainerType(element))
                {
                    case ContainerTypes.Grid:
                        {
                            // For a Grid child, the left and top margins move by the step and the
                            // right and bottom margins stay as they are.
                            element.Margin = element.Margin.Shift(dx, dy, 0, 0);
                            break;
                        }
                    case ContainerTypes.Canvas:
                        {
                            // Canvas.Left and Canvas.Top default to NaN in WPF, so they need
                            // explicit values for this sum to produce a position.
                            Canvas.SetLeft(element, Canvas.GetLeft(element) + dx);
                            Canvas.SetTop(element, Canvas.GetTop(element) + dy);
                            break;
                        }
                    case ContainerTypes.Desktop:
                    // Both of these cases cast the element to Window, so it must be a Window; any
                    // other element makes the cast null and the assignment throws.
                    case ContainerTypes.Resizable:
                        {
                            (element as Window).Left += dx;
                            (element as Window).Top += dy;
                            break;
                        }
                }

                // With the example steps above, movedDelta goes from (4,-3) to (10,-3), which is
                // the value reported on mouse up.
                movedDelta = movedDelta.Shift(dx, dy);

                // This runs for every container type, but it only reads and changes Margin.
                RestrictMargin(element);

                // The continuous event carries only this step's delta, not the running total.
                if (GetPublishBoolEventContinuosly(obj))
                    element.RaiseEvent(new MovedEventArgs
                    {
                        Delta = new Point(dx, dy),
                        RoutedEvent = MovedEvent
                    });
            }

            // The position is updated even when no drag is active, which keeps it current for the
            // next step.
            lastMousePosition = position;
        }

        private static void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;

            // Unlike mouse down, this handler does not check Enabled, so capture is released and
            // the drag is ended even after Enabled is turned off.
            if (GetAllowCaptureMouse(element))
                element.ReleaseMouseCapture();

            // The drag is disarmed on every button release, even when nothing moved.
            isMovingStarted = false;
            if (wasMoved)
            {
                wasMoved = false;

                // In continuous mode the steps were already reported, so no summary event is
                // raised here.
                if (!GetPublishBoolEventContinuosly(element))
                    element.RaiseEvent(new MovedEventArgs
                    {
                        Delta = movedDelta,
                        RoutedEvent = MovedEvent
                    });

                // The release is marked handled only after an actual drag, so a simple click
                // without movement still reaches later handlers as a normal click.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Ограничивает границы
        /// </summary>
        private static void RestrictMargin(FrameworkElement element)
        {
            // This runs after every move step, so a margin that goes negative is corrected on the
            // same step.
            var restriction = GetMarginRestriction(element);
            switch (restriction)
            {
                case MarginRestrictionTypes.None:
                    return;
                case MarginRestrictionTypes.LeftTop:
                    // A negative margin is shifted by its own negation; for example, a Left margin
                    // of -7 is shifted by +7.
                    if (element.Margin.Left < 0)
                        element.ShiftMargin(-element.Margin.Left, 0);
                    if (element.Margin.Top < 0)
                        element.ShiftMargin(0, -element.Margin.Top);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #endregion

        #region Вспомогательные методы

        /// <summary>
        /// Перемещать окно мышкой, зажав левую кнопку мыши и потащив. Теперь можно писать "this.ToMoveWindowByLeftMouse();"
        /// </summary>
        /// <param name="value">если false - то левая кнопка мыши больше не будет вызывать перемещение окна</param>
        public static T ToMoveWindowByLeftMouse<T>(this T wnd, bool value = true) where T : Window
        {
            // All three properties must be set before the window is loaded, because the handlers
            // are wired on Loaded.
            if (value)
            {
                SetEnabled(wnd, true);
                SetMoveByLeftMouse(wnd, true);
                SetContainerType(wnd, ContainerTypes.Desktop);
            }
            else SetMoveByLeftMouse(wnd, false);
            return wnd;
        }

        /// <summary>
        /// Перемещать окно мышкой, зажав правую кнопку мыши и потащив. Теперь можно писать "this.ToMoveByRightMouse();"
        /// </summary>
        public static T ToMoveByRightMouse<T>(this T wnd, bool condition = true) where T : Window
        {
            // A false condition leaves every property unchanged; unlike ToMoveWindowByLeftMouse,
            // this method never clears the right-button flag.
            if (condition)
            {
                if (!GetEnabled(wnd))
                    SetEnabled(wnd, true);
                SetMoveByRightMouse(wnd, true);
                SetContainerType(wnd, ContainerTypes.Desktop);
            }
            return wnd;
        }

        #endregion

        #region static

        #region MovementButtonPressStartedEvent

        //Событие движения
        public delegate void MovedEventHandler(object sender, MovedEventArgs args);

        //Аргументы события
        public class MovedEventArgs : RoutedEventArgs
        {
            /// <summary>
            /// Holds either one step's offset or the total offset since mouse down, depending on
            /// PublishBoolEventContinuosly.
            /// </summary>
            public Point Delta;
        }

        #endregion

        /// <summary>
        /// A DependencyObject that is not a UIElement is ignored, and no handler is added.
        /// </summary>
        public static void AddMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            var uiElement = d as UIElement;
            if (uiElement != null)
                uiElement.AddHandler(MovedEvent, handler);
        }

        public static void RemoveMovedHandler(System.Windows.DependencyObject d, MovedEventHandler handler)
        {
            System.Windows.UIElement uiElement = d as UIElement;
            if (uiElement != null)
                uiElement.RemoveHandler(MovedEvent, handler);
        }

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static bool GetMoveByLeftMouse(System.Windows.DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveByLeftMouseProperty);
        }

        public static void SetMoveByLeftMouse(System.Windows.DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByLeftMouseProperty, value);
        }

        public static bool GetMoveByRightMouse(System.Windows.DependencyObject obj)
        {
            return (bool)obj.GetValue(MoveByRightMouseProperty);
        }

        public static void SetMoveByRightMouse(System.Windows.DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByRightMouseProperty, value);
        }

        /// <summary>
        /// Selects how OnMouseMove applies each step: Grid moves by Margin, Canvas moves by
        /// Canvas.Left and Canvas.Top, and Desktop and Resizable both move a Window's Left and Top.
        /// </summary>
        public enum ContainerTypes { Grid, Canvas, Desktop, Resizable }

        public static ContainerTypes GetContainerType(System.Windows.DependencyObject obj)
        {
            return (ContainerTypes)obj.GetValue(ContainerTypeProperty);
        }

        public static void SetContainerType(System.Windows.DependencyObject obj, ContainerTypes value)
        {
            obj.SetValue(ContainerTypeProperty, value);
        }

        public static bool GetAllowCaptureMouse(System.Windows.DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowCaptureMouseProperty);
        }

        public static void SetAllowCaptureMouse(System.Windows.DependencyObject obj, bool value)
        {
            obj.SetValue(AllowCaptureMouseProperty, value);
        }

        public static MarginRestrictionTypes GetMarginRestriction(System.Windows.DependencyObject obj)
        {
            return (MarginRestrictionTypes)obj.GetValue(MarginRestrictionProperty);
        }

        public static void SetMarginRestriction(System.Windows.DependencyObject obj, MarginRestrictionTypes value)
        {
            obj.SetValue(MarginRestrictionProperty, value);
        }

        public static bool GetSubsribeOnPreviewEvents(System.Windows.DependencyObject obj)
        {
            return (bool)obj.GetValue(SubsribeOnPreviewEventsProperty);
        }

        public static void SetSubsribeOnPreviewEvents(System.Windows.DependencyObject obj, bool value)
        {
            obj.SetValue(SubsribeOnPreviewEventsProperty, value);
        }

        public static bool GetPublishBoolEventContinuosly(System.Windows.DependencyObject obj)
        {
            return (bool)obj.GetValue(PublishBoolEventContinuoslyProperty);
        }

        public static void SetPublishBoolEventContinuosly(System.Windows.DependencyObject obj, bool value)
        {
            obj.SetValue(PublishBoolEventContinuoslyProperty, value);
        }

        public static Func<bool> GetCondition(System.Windows.DependencyObject obj)
        {
            return (Func<bool>)obj.GetValue(ConditionProperty);
        }

        public static void SetCondition(System.Windows.DependencyObject obj, Func<bool> value)
        {
            obj.SetValue(ConditionProperty, value);
        }

        #endregion
    }
}
