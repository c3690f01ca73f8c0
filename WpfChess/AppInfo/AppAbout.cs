using System.Reflection;

namespace AppInfo
{
  /// <summary>
  /// What an assembly says of itself, read from its attributes, for titles and the About box.
  /// </summary>
  public static class AppAbout
  {
    public static string Title (Assembly assembly)
    {
      AssemblyTitleAttribute title = AttributeOf<AssemblyTitleAttribute> (assembly);
      // A missing attribute yields an empty string, never null.
      return title != null ? title.Title : "";
    }

    public static string Product (Assembly assembly)
    {
      AssemblyProductAttribute product = AttributeOf<AssemblyProductAttribute> (assembly);
      return product != null ? product.Product : "";
    }

    public static string Version (Assembly assembly)
    {
      return assembly.GetName ().Version.ToString ();
    }

    public static string Copyright (Assembly assembly)
    {
      AssemblyCopyrightAttribute copyright = AttributeOf<AssemblyCopyrightAttribute> (assembly);
      return copyright != null ? copyright.Copyright : "";
    }

    public static string Description (Assembly assembly)
    {
      AssemblyDescriptionAttribute description = AttributeOf<AssemblyDescriptionAttribute> (assembly);
      return description != null ? description.Description : "";
    }

    // The assembly's attribute of a type, or null.
    static T AttributeOf<T> (Assembly assembly) where T : System.Attribute
    {
      // GetCustomAttribute returns null when the attribute is absent and throws if there is more
      // than one.
      return (T)System.Attribute.GetCustomAttribute (assembly, typeof (T));
    }
  }
}
