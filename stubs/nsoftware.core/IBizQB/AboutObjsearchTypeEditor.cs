// Stand-in for the Objsearch component's design-time About editor (absent from the bought-in component's
// files); only its type is named, by the About property.
namespace nsoftware.IBizQB
{
  public class AboutObjsearchTypeEditor : System.Drawing.Design.UITypeEditor
  {
  }
}
