using System.Drawing;

public sealed class BitmapConverter
{
  /// <summary>
  /// A size x size bitmap with the icon drawn to fill it.
  /// </summary>
  public static Bitmap FromIcon(Icon icon, int size)
  {
    Bitmap bitmap = new Bitmap(size, size);
    using (Graphics graphics = Graphics.FromImage(bitmap))
    {
      graphics.DrawIcon(icon, new Rectangle(0, 0, size, size));
    }
    return bitmap;
  }
}
