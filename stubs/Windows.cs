// Stand-in for the parts of the Windows Runtime that the app calls outside Windows.UI.Xaml: points and
// events, the dispatcher, launch arguments, the accelerometer (fed by the host's `accel` lines) and the
// gesture recognizer. Only the members that the app calls; no part of the app.
using System;
using System.Threading.Tasks;
using Windows.Foundation;

namespace Windows.Foundation
{
    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Normal }

    public sealed class CoreDispatcher
    {
        // The stand-in host has one thread, so the callback runs at once.
        public Task RunAsync(CoreDispatcherPriority priority, Action agileCallback)
        {
            agileCallback();
            return Task.CompletedTask;
        }
    }
}

namespace Windows.ApplicationModel.Activation
{
    public sealed class LaunchActivatedEventArgs
    {
        public string Arguments { get; } = "";
    }
}

namespace Windows.Devices.Sensors
{
    public sealed class Accelerometer
    {
        internal static Accelerometer Default;

        public static Accelerometer GetDefault() => Default;

        public uint ReportInterval { get; set; }

        public event TypedEventHandler<Accelerometer, AccelerometerReadingChangedEventArgs> ReadingChanged;

        internal void Report(double x, double y, double z)
        {
            var reading = new AccelerometerReading { AccelerationX = x, AccelerationY = y, AccelerationZ = z };
            ReadingChanged?.Invoke(this, new AccelerometerReadingChangedEventArgs { Reading = reading });
        }
    }

    public sealed class AccelerometerReading
    {
        public double AccelerationX { get; internal set; }
        public double AccelerationY { get; internal set; }
        public double AccelerationZ { get; internal set; }
    }

    public sealed class AccelerometerReadingChangedEventArgs
    {
        public AccelerometerReading Reading { get; internal set; }
    }
}

namespace Windows.UI.Input
{
    [Flags]
    public enum GestureSettings
    {
        Tap = 1,
        ManipulationTranslateX = 2,
        ManipulationTranslateY = 4,
        ManipulationRotate = 8,
        ManipulationScale = 16,
        ManipulationTranslateInertia = 32,
        ManipulationRotateInertia = 64,
        ManipulationScaleInertia = 128
    }

    public struct CrossSlideThresholds
    {
        public float SelectionStart;
        public float SpeedBumpStart;
        public float SpeedBumpEnd;
        public float RearrangeStart;
    }

    public sealed class PointerPoint
    {
        public uint PointerId { get; internal set; }
        public Point Position { get; internal set; }
    }

    // The page sets the settings and feeds down events, and listens to none of the recognizer's
    // events, so the stand-in keeps the settings and recognizes nothing.
    public sealed class GestureRecognizer
    {
        public GestureSettings GestureSettings { get; set; }
        public bool CrossSlideHorizontally { get; set; }
        public CrossSlideThresholds CrossSlideThresholds { get; set; }

        public void ProcessDownEvent(PointerPoint value)
        {
        }
    }
}
