// Stand-in for the code that the Windows XAML compiler generates from App.xaml and MainPage.xaml:
// the app's entry point, and each page's named fields and InitializeComponent. No part of the app.
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Shapes;

namespace SensorUnlock
{
    partial class App
    {
        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("ms-appx:///App.xaml"));
        }

        static void Main(string[] args)
        {
            Application.Start((p) => new App());
        }
    }

    partial class MainPage
    {
        private Grid grdMain;
        private TextBox txtAccelX;
        private TextBox txtAccelY;
        private TextBox txtAccelZ;
        private TextBox txtNumTouches;
        private TextBox txtStatus;
        private Rectangle rectGestureArea;

        public void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("ms-appx:///MainPage.xaml"));
            grdMain = (Grid)FindName("grdMain");
            txtAccelX = (TextBox)FindName("txtAccelX");
            txtAccelY = (TextBox)FindName("txtAccelY");
            txtAccelZ = (TextBox)FindName("txtAccelZ");
            txtNumTouches = (TextBox)FindName("txtNumTouches");
            txtStatus = (TextBox)FindName("txtStatus");
            rectGestureArea = (Rectangle)FindName("rectGestureArea");
        }
    }
}
