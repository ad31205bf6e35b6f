/*
 * Lazily loads custom cursors from .cur files embedded in this assembly and caches each one in a
 * static field. Every property follows the same pattern. On first read it calls LoadCursor with
 * its resource name, stores the result and returns that same instance afterwards, so all users
 * share one Cursor object. If a resource is missing, LoadCursor returns null, the field stays
 * null, and the load is tried again on every read.
 */
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using Valsano.Win32;

namespace Valsano.Controls
{
  /// <summary>
  /// Cursorの追加情報のクラスです
  /// </summary>
  public static class CursorsEx
  {
    /// <summary>
    /// Backing field for Hand; null means not loaded yet or not found. The other fields follow the
    /// same rule.
    /// </summary>
    private static Cursor _Hand;
    public static Cursor Hand
    {
      get
      {
        if (_Hand == null)
        {
          // GetExecutingAssembly is this library's assembly, so the name must match a resource
          // embedded here, not one in the calling application.
          _Hand = LoadCursor(System.Reflection.Assembly.GetExecutingAssembly(), "Valsano.Controls.Cursors.Hand.cur");
        }
        return _Hand;
      }
    }
    static Cursor _Hand_Hold;
    public static Cursor Hand_Hold
    {
      get
      {
        if (_Hand_Hold == null)
        {
          _Hand_Hold = LoadCursor(System.Reflection.Assembly.GetExecutingAssembly(), "Valsano.Controls.Cursors.Hand_Hold.cur");
        }
        return _Hand_Hold;
      }
    }
    static Cursor _Loope_Minus;
    public static Cursor Loope_Minus
    {
      get
      {
        if (_Loope_Minus == null)
        {
          _Loope_Minus = LoadCursor(System.Reflection.Assembly.GetExecutingAssembly(), "Valsano.Controls.Cursors.Loope_Minus.cur");
        }
        return _Loope_Minus;
      }
    }
    static Cursor _Loope_Plus;
    public static Cursor Loope_Plus
    {
      get
      {
        if (_Loope_Plus == null)
        {
          _Loope_Plus = LoadCursor(System.Reflection.Assembly.GetExecutingAssembly(), "Valsano.Controls.Cursors.Loope_Plus.cur");
        }
        return _Loope_Plus;
      }
    }
    static Cursor _Loope_PlusMinus;
    public static Cursor Loope_PlusMinus
    {
      get
      {
        if (_Loope_PlusMinus == null)
        {
          _Loope_PlusMinus = LoadCursor(System.Reflection.Assembly.GetExecutingAssembly(), "Valsano.Controls.Cursors.Loope_PlusMinus.cur");
        }
        return _Loope_PlusMinus;
      }
    }
    static Cursor _Loope_Rectangle;
    public static Cursor Loope_Rectangle
    {
      get
      {
        if (_Loope_Rectangle == null)
        {
          _Loope_Rectangle = LoadCursor(System.Reflection.Assembly.GetExecutingAssembly(), "Valsano.Controls.Cursors.Loope_Rectangle.cur");
        }
        return _Loope_Rectangle;
      }
    }
    static Cursor _Expand_Top;
    public static Cursor Expand_Top
    {
      get
      {
        if (_Expand_Top == null)
        {
          _Expand_Top = LoadCursor(System.Reflection.Assembly.GetExecutingAssembly(), "Valsano.Controls.Cursors.Expand_Top.cur");
        }
        return _Expand_Top;
      }
    }
    static Cursor _Expand_Left;
    public static Cursor Expand_Left
    {
      get
      {
        if (_Expand_Left == null)
        {
          _Expand_Left = LoadCursor(System.Reflection.Assembly.GetExecutingAssembly(), "Valsano.Controls.Cursors.Expand_Left.cur");
        }
        return _Expand_Left;
      }
    }
    static Cursor _Expand_Right;
    public static Cursor Expand_Right
    {
      get
      {
        if (_Expand_Right == null)
        {
          _Expand_Right = LoadCursor(System.Reflection.Assembly.GetExecutingAssembly(), "Valsano.Controls.Cursors.Expand_Right.cur");
        }
        return _Expand_Right;
      }
    }
    static Cursor _Expand_Bottom;
    public static Cursor Expand_Bottom
    {
      get
      {
        if (_Expand_Bottom == null)
        {
          _Expand_Bottom = LoadCursor(System.Reflection.Assembly.GetExecutingAssembly(), "Valsano.Controls.Cursors.Expand_Bottom.cur");
        }
        return _Expand_Bottom;
      }
    }

    /// <summary>
    /// リソースのStreamからCursorを作る関数を用意しました
    /// </summary>
    public static Cursor LoadCursor(Assembly assembly, string name)
    {
      // GetManifestResourceStream returns null for an unknown name, and that is turned into a null
      // cursor instead of an exception.
      Stream stream = assembly.GetManifestResourceStream(name);
      if (stream == null)
      {
        return null;
      }
      // Callers of LoadCursor must test the result for null before using it.
      return new Cursor(stream);
    }
  }
}
