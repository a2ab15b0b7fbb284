/*
 * Implements a touch-plus-motion unlock page: the accelerometer records a strong sideways move,
 * and a fast swipe over the gesture area reports "unlocked" only while that move is still fresh.
 * Accelerometer readings are marshalled onto the UI thread, where each one may replace lastMove
 * and where lastMove expires after 1600 ms. Pointer presses count the fingers down, and the
 * element's own manipulation events time the swipe from its start position to the inertial
 * position. The gesture handlers are wired once in the constructor, while the sensor is hooked in
 * OnNavigatedTo and unhooked in OnNavigatedFrom.
 */
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Input;
using Windows.Devices.Sensors;
using Windows.Foundation;
using System.Diagnostics;


namespace SensorUnlock
{

    public sealed partial class  MainPage : Page
    {

        public MainPage()
        {
            this.InitializeComponent();

            // Required caching keeps this page instance alive across navigations, so the
            // constructor and its event wiring run once, while the sensor subscription is redone
            // on each visit.
            this.NavigationCacheMode = NavigationCacheMode.Required;

            //Setup Gesture Recoginzer

            GestureInputProcessor(gestureRecognizer, this.rectGestureArea);
        }


        private struct Point3D
        {
            public double X { get; set ; }
            public double Y { get; set ; }
            public double Z {get; set; }
            
        }

        /// <summary>
        /// Used twice: to ignore sensor readings whose X/Y magnitude is at most 0.9, and to require
        /// that a recorded move exceeds this when a swipe ends. Because a recorded move is always
        /// above it and an expired one is reset to 0, the second check amounts to a move recorded
        /// within the last 1600 ms.
        /// </summary>
        private const double lastMoveThreshold = 0.9;

        private Point3D accelReading = new Point3D();
        private Accelerometer accelSensor;
        private UIElement element;

     
        private GestureRecognizer gestureRecognizer = new GestureRecognizer();
        private List<uint> pointerList = new List<uint>();

        
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // GetDefault returns null on devices with no accelerometer; the page then never
            // records moves, so no swipe can report an unlock.
            accelSensor = Accelerometer.GetDefault();

            if (accelSensor != null)
            {
                accelSensor.ReportInterval = 300;
                accelSensor.ReadingChanged += AccelerometerReadingChanged;
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (accelSensor != null)
            {
                // Unsubscribing here balances the subscription made on every OnNavigatedTo, so
                // returning to the cached page does not add a second handler.
                accelSensor.ReadingChanged -= AccelerometerReadingChanged;
            }
        }

        private LastMove lastMove = new LastMove();
        private double lastMagnitude = 0;

        /// <summary>
        /// Holds the pointer count at the most recent press, which is how many fingers were down
        /// together since the list was last cleared; it survives the clearing on release so the
        /// unlock message can still report it.
        /// </summary>
        private int lastTouchPoints = 0;

        //Accelerometer Changed
        public async void AccelerometerReadingChanged(object sender, AccelerometerReadingChangedEventArgs e)
        {
            try
            {
                // Sensor events arrive off the UI thread; the work runs on the dispatcher so
                // lastMove and the text blocks are only touched on the UI thread, the same thread
                // as the swipe handlers that read lastMove.
                await Dispatcher.RunAsync(Windows.UI.Core.CoreDispatcherPriority.Normal, () =>
                {
                    accelReading.X = (float)e.Reading.AccelerationX;
                    accelReading.Y = (float)e.Reading.AccelerationY;
                    accelReading.Z = (float)e.Reading.AccelerationZ;

                    // Only the X/Y plane counts. For example, X = 0.6 and Y = 0.8 give sqrt(0.36 +
                    // 0.64) = 1.0, above 0.9, so a new move with magnitude 1.0 is stored; Z is
                    // displayed but ignored.
                    if (Math.Sqrt(accelReading.X * accelReading.X + accelReading.Y * accelReading.Y) > lastMoveThreshold)
                    {//Filter out little movements
                        lastMove = calculateMove(DateTime.Now, accelReading.X, accelReading.Y);
                    }

                    // A move expires 1600 ms after it was recorded. The check runs after the
                    // update, so a move just stored has Time equal to now and is never reset in
                    // the same reading. Resetting Time to now also stops the reset from repeating
                    // on every later reading.
                    if ((DateTime.Now - lastMove.Time).TotalMilliseconds > 1600)
                    {
                        lastMove.Time = DateTime.Now;
                        lastMove.Magnitute = 0;
                    }

                    txtAccelX.Text = "X: " + accelReading.X;
                    txtAccelY.Text = "Y: " + accelReading.Y;
                    txtAccelZ.Text = "Z: " + accelReading.Z;
                });
            }
            catch (Exception)
            {
            }
        }



        private Point initialpoint;

        #region Traditional Pointer Gestures

        private void Canvas_PointerPressed(object sender, PointerRoutedEventArgs e)
        {
            // Only the first intermediate point is passed to the recognizer as a down event.
            var pointerPointIList = e.GetIntermediatePoints(null);

            if ((pointerPointIList != null) && (pointerPointIList.Count > 0))
            {
                //Act on the gesture 
                gestureRecognizer.ProcessDownEvent(pointerPointIList[0]);
                // Every press adds its pointer id, and any release, cancel, capture loss or exit
                // clears the whole list, so the count grows only while fingers are added together.
                pointerList.Add(e.Pointer.PointerId);
                lastTouchPoints = pointerList.Count;
                this.txtNumTouches.Text = "Touch Points: " + pointerList.Count + " /// " + "NA";
                e.Handled = true;
            }
        }


        #endregion Traditional Pointer Gesture


        private void gestureRecognizer_ManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            this.initialpoint = e.Position;
        }

        private void gestureRecognizer_ManipulationDelta(object sender, ManipulationDeltaRoutedEventArgs e)
        {
            // Only the inertial phase after the finger lifts is examined, so a slow drag that
            // stops before lifting never counts as a swipe.
            if (e.IsInertial)
            {

                //Swipe Detector
                if (lastMove.Magnitute > 0)
                {
                    Debug.WriteLine("Magnitude: " + lastMove.Magnitute);
                    this.txtStatus.Text = "Magnitude: " + lastMove.Magnitute;
                }

                Point finalpoint = e.Position;
                Debug.WriteLine("Initial Point: " + initialpoint.X + " " + initialpoint.Y);
                Debug.WriteLine("Ending Point: " + e.Position.X + " " + e.Position.Y);

                // X is tested before Y with a 300-pixel threshold, so a diagonal with dx = 350 and
                // dy = 400 reports RIGHT. A swipe is recognised without the accelerometer, but the
                // unlock text appears only if a strong move is still fresh.
                if ((finalpoint.X - initialpoint.X) >= 300)
                {
                    Debug.WriteLine("Swipe Right");
                    if (lastMove.Magnitute > lastMoveThreshold)
                    {
                        Debug.WriteLine("Magnitude: " + lastMove.Magnitute);
                        this.txtStatus.Text = "Unlocked with " + lastTouchPoints + " fingers RIGHT";
                    }
                    // Completing the manipulation stops further inertial deltas, so one swipe is
                    // reported once instead of on every following delta.
                    e.Complete();

                }
                else if ((finalpoint.X - initialpoint.X) <= -300)
                {
                    Debug.WriteLine("Swipe Left");
                    if (lastMove.Magnitute > lastMoveThreshold)
                    {
                        Debug.WriteLine("Magnitude: " + lastMove.Magnitute);
                        this.txtStatus.Text = "Unlocked with " + lastTouchPoints + " fingers LEFT";
                    }
                    e.Complete();
                }
                else if ((finalpoint.Y - initialpoint.Y) >= 300)
                {
                    Debug.WriteLine("Swipe Down");
                    if (lastMove.Magnitute > lastMoveThreshold)
                    {
                        Debug.WriteLine("Magnitude: " + lastMove.Magnitute);
                        this.txtStatus.Text = "Unlocked with " + lastTouchPoints + " fingers DOWN";
                    }
                    e.Complete();
                    
                }
                else if ((finalpoint.Y - initialpoint.Y) <= -300)
                {
                    Debug.WriteLine("Swipe Up");
                    if (lastMove.Magnitute > lastMoveThreshold)
                    {
                        Debug.WriteLine("Magnitude: " + lastMove.Magnitute);
                        this.txtStatus.Text = "Unlocked with " + lastTouchPoints + " fingers UP";
                    }
                    e.Complete();
                }
            }
        }

        private void gestureRecognizer_ManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            // Clearing here and in each pointer-end handler resets the live count; lastTouchPoints
            // is left alone so the last finger count stays visible.
            pointerList.Clear();
            this.txtNumTouches.Text = "Touch Points: " + pointerList.Count + " /// " + lastTouchPoints;
        }

        private void Canvas_PointerReleased(object sender, PointerRoutedEventArgs e)
        {
            pointerList.Clear();
            this.txtNumTouches.Text = "Touch Points: " + pointerList.Count + " /// " + lastTouchPoints;
        }

        private void Canvas_PointerCanceled(object sender, PointerRoutedEventArgs e)
        {
            pointerList.Clear();
            this.txtNumTouches.Text = "Touch Points: " + pointerList.Count + " /// " + lastTouchPoints;
        }

        private void Canvas_PointerCaptureLost(object sender, PointerRoutedEventArgs e)
        {
            pointerList.Clear();
            this.txtNumTouches.Text = "Touch Points: " + pointerList.Count + " /// " + lastTouchPoints;
        }

        private void Canvas_PointerExited(object sender, PointerRoutedEventArgs e)
        {
            pointerList.Clear();
            this.txtNumTouches.Text = "Touch Points: " + pointerList.Count + " /// " + lastTouchPoints;
        }


        //End Swipe Gestures

        private struct LastSwipe
        {
            public DateTime Time { get; set; }
            public double Angle { get; set; }
            public int NumTouches { get; set; }
        }

        private struct LastMove
        {
            public DateTime Time { get; set; }
            public double Angle { get; set; }
            public double Magnitute { get; set; }
        }

        private LastSwipe calculateSwipe()
        {
            LastSwipe lastSwipe = new LastSwipe();

            return lastSwipe;
        }

        private LastMove calculateMove(DateTime now, double accelX, double accelY)
        {
            LastMove lastMove = new LastMove();

            // When X is exactly 0 the angle is set directly to 90 for positive Y and to 270
            // otherwise, including Y = 0. Other inputs take Math.Atan2, which returns radians
            // between -π and π.
            if (accelX == 0)
            {
                if (accelY > 0)
                {
                    lastMove.Angle = 90;
                }
                else
                {
                    lastMove.Angle = 270;
                }
            }
            else
            {
                lastMove.Angle = Math.Atan2(accelY, accelX);
            }

            lastMove.Time = now;
            // The magnitude is the same X/Y length used by the filter in
            // AccelerometerReadingChanged, so a move built from a filtered reading always exceeds
            // lastMoveThreshold.
            lastMove.Magnitute = Math.Sqrt((accelX * accelX) + (accelY * accelY));
            return lastMove;
        }


        //Used to process both Swipe and Throw
        public void GestureInputProcessor(GestureRecognizer gr, UIElement target)
        {
            // Replaces the recognizer field; from the constructor this is the same instance the
            // field already held. Calling this method again would subscribe every handler a second
            // time.
            gestureRecognizer = gr;
            element = target;
            // ManipulationMode.All makes the element raise its own routed manipulation events,
            // including inertia, which drive the Manipulation handlers wired below.
            element.ManipulationMode = ManipulationModes.All;


            //Listen to all gestures
            gestureRecognizer.GestureSettings = GestureSettings.Tap
                | GestureSettings.ManipulationTranslateX
                | GestureSettings.ManipulationTranslateY
                | GestureSettings.ManipulationRotate
                | GestureSettings.ManipulationScale
                | GestureSettings.ManipulationTranslateInertia
                | GestureSettings.ManipulationRotateInertia
                | GestureSettings.ManipulationScaleInertia;

            // Cross-slide settings only affect the GestureRecognizer. It receives down events from
            // Canvas_PointerPressed, while swipe detection relies on the element's manipulation
            // events.
            gestureRecognizer.CrossSlideHorizontally = true;
            gestureRecognizer.CrossSlideThresholds = new CrossSlideThresholds
            {
                SelectionStart = 2f,
                SpeedBumpStart = 3f,
                SpeedBumpEnd = 4f,
                RearrangeStart = 5f
            };

            //Listen to touches ourselves and translate using the Gesture lib
            element.PointerCanceled += Canvas_PointerCanceled;
            element.PointerPressed += Canvas_PointerPressed;
            element.PointerReleased += Canvas_PointerReleased;
            element.PointerCaptureLost += Canvas_PointerCaptureLost;
            element.PointerExited += Canvas_PointerExited;

            // These are the element's routed manipulation events, not the recognizer's. Started
            // must fire before Delta so initialpoint holds the start of the current swipe.
            element.ManipulationCompleted  += gestureRecognizer_ManipulationCompleted;
            element.ManipulationDelta      += gestureRecognizer_ManipulationDelta;
            element.ManipulationStarted    += gestureRecognizer_ManipulationStarted;
        }
    }
}
