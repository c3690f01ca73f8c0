using System;
using System.Reflection;
using System.Windows;

namespace WpfChess
{
  public partial class WpfAbout : Window
  {
    public WpfAbout()
    {
      InitializeComponent();
      // Display relevant assembly information.
      Assembly assembly = Assembly.GetExecutingAssembly ();
      Title = "About " + AppInfo.AppAbout.Title (assembly);
      titleText.Text =  AppInfo.AppAbout.Product (assembly);
      versionText.Text = "Version " + AppInfo.AppAbout.Version (assembly);
      legalText.Text = AppInfo.AppAbout.Copyright (assembly);
      descriptionText.Text = AppInfo.AppAbout.Description (assembly);
	  }
    
	  private void okButton_Click (object sender, RoutedEventArgs args)
    {
      // Setting DialogResult on a window shown with ShowDialog closes it and returns true to the
      // caller.
      DialogResult = true;
	  }

  }
}
