/*
 * Holds one field placed on a print template: its name, its text or image file name, its type, its
 * top-left position and size, its font, an input mask and a selection flag. UltraPanel keeps these
 * objects keyed by Name. It draws them with the page unit set to millimetres and passes CheckPoint
 * a click already converted to that scale, so Location, Width and Height are all in millimetres.
 */
using System.Drawing;

namespace CN.COM.Obnovo.UltraForms.Entities
{
    /// <summary>
    /// 标签L类
    /// </summary>
    public class UltraLabel
    {
        /// <summary>
        /// UltraPanel sets and clears this during click and by-name selection, and its painting
        /// uses it to choose a solid blue border instead of a dotted grey one.
        /// </summary>
        private bool _selected = false;//是否选择此标签
        private Font _font=null;
        private Point _location;//标签左上角坐标
        private string _value;//标签显示的内容

        public string UltraType
        {
            get { return _ultraType; }
            set { _ultraType = value; }
        }
        /// <summary>
        /// UltraPanel compares this with "normal" and "image" while painting, so it must be set
        /// before the first paint; a null type makes those Equals calls throw.
        /// </summary>
        private string _ultraType;//标签的类型，如normal、image
        private string _name;//标签的名称
        private int _width=0;//标签宽度
        private int _height=0;//标签高度
        private string _mask="";//输入限制
        /// <summary>
        /// 输入限制，如 数字 字母
        /// </summary>
        public string Mask
        {
            get { return _mask; }
            set { _mask = value; }
        }

        /// <summary>
        /// 标签的内容
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// 标签的文字格式
        /// </summary>
        public Font Font
        {
            // When no font has been assigned, every read returns a new 12-point generic sans-serif
            // Font, and the field itself stays null.
            get { 
                if (_font == null)
                {
                    return new Font(FontFamily.GenericSansSerif, 12);
                }
                return _font; 
            }
            set { _font = value; }
        }

        /// <summary>
        /// 是否选择此标签
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }

        /// <summary>
        /// 标签的左上角坐标
        /// </summary>
        public Point Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// 标签的名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// 标签的宽度
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// 标签的高度
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// 标签对象的初始化
        /// </summary>
        public UltraLabel()
        {
        }
        /// <summary>
        /// 不带字体样式的标签对象初始化
        /// </summary>
        /// <param name="name">标签名称</param>
        /// <param name="value">显示的内容</param>
        /// <param name="x">标签左上角横坐标</param>
        /// <param name="y">标签左上角纵坐标</param>
        /// <param name="width">标签宽度</param>
        /// <param name="height">标签高度</param>
        /// <param name="mask">输入限制</param>
        public UltraLabel(string name, string value, int x, int y, int width, int height, string mask)
        {
            // UltraType and Font are left unset here; the short AddLabel overload in UltraPanel
            // passes null for mask.
            this._name = name;
            this._width = width;
            this._height = height;
            this._value = value;
            this._location = new Point(x, y);
            this._mask = mask;
        }

        /// <summary>
        /// 检查点击位置是否在当前的标签上
        /// </summary>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <returns></returns>
        public bool CheckPoint(int x, int y)
        {
            // All four bounds are exclusive. For a label at (10, 20) sized 30 by 5, x = 10 or x =
            // 40 gives false; only x from 11 to 39 with y from 21 to 24 gives true.
            if (Location.X < x && 
                x < Location.X + this._width &&
                Location.Y < y && 
                y < Location.Y + this._height)
            {
                return true;
            }
            return false;
        }
    }
}
