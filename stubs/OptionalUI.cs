// Stand-in for the options-menu library: controls that hold their values (as strings, like saved config), no drawing.
using System;
using System.Collections.Generic;
using System.Globalization;
using Partiality.Modloader;
using RWCustom;
using UnityEngine;

namespace OptionalUI
{
    public class OptionInterface
    {
        public OpTab[] Tabs;

        /// <summary>
        /// The mod argument is dropped here, unlike the real options library, whose interface keeps
        /// the mod it was built for.
        /// </summary>
        public OptionInterface(PartialityMod mod)
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(float dt)
        {
        }

        public virtual void ConfigOnChange()
        {
        }

        public virtual void Signal(UItrigger trigger, string signal)
        {
        }
    }

    public class OpTab
    {
        public Color color = Color.white;
        public bool isHidden;
        public List<UIelement> items = new List<UIelement>();

        /// <summary>
        /// The name is ignored in this stub, while the real library uses a tab's name as the label
        /// of its tab button.
        /// </summary>
        public OpTab(string name)
        {
        }

        public void AddItems(params UIelement[] elements)
        {
            items.AddRange(elements);
        }
    }

    public struct ListItem
    {
        public string name;
        public int value;

        public ListItem(string name, int value)
        {
            this.name = name;
            this.value = value;
        }
    }

    public class UIelement
    {
        // The open options menu; the host sets it.
        public static Menu.Menu menu;
        public Vector2 pos;
        public bool isHidden;

        public UIelement(Vector2 pos)
        {
            this.pos = pos;
        }

        public virtual void Update(float dt)
        {
        }

        public void Show()
        {
            isHidden = false;
        }

        public void Hide()
        {
            isHidden = true;
        }
    }

    public class UIconfig : UIelement
    {
        public string key;
        public string value;

        public UIconfig(Vector2 pos, string key, string defaultValue) : base(pos)
        {
            this.key = key;
            value = defaultValue;
        }
    }

    public class UItrigger : UIelement
    {
        public string signal;

        public UItrigger(Vector2 pos, string signal) : base(pos)
        {
            this.signal = signal;
        }
    }

    public class OpComboBox : UIconfig
    {
        private readonly List<ListItem> itemList;

        public OpComboBox(Vector2 pos, float width, string key, List<ListItem> list, string defaultName) : base(pos, key, defaultName)
        {
            itemList = new List<ListItem>(list);
        }

        public ListItem[] GetItemList()
        {
            return itemList.ToArray();
        }

        public void AddItems(bool sort, params ListItem[] newItems)
        {
            itemList.AddRange(newItems);
            if (sort)
            {
                itemList.Sort((a, b) => a.value != b.value ? a.value.CompareTo(b.value) : string.CompareOrdinal(a.name, b.name));
            }
        }
    }

    public class OpFloatSlider : UIconfig
    {
        public enum LabelSide
        {
            Right,
            Left,
            None
        }

        public IntVector2 range;
        public float divBy;

        public OpFloatSlider(Vector2 pos, string key, IntVector2 range, float divBy, int length = 1, bool vertical = false, LabelSide labelSide = LabelSide.Right) : base(pos, key, range.x.ToString(CultureInfo.InvariantCulture))
        {
            this.range = range;
            this.divBy = divBy;
        }

        public int valueInt
        {
            get { return Math.Clamp(int.Parse(value, CultureInfo.InvariantCulture), range.x, range.y); }
            set { this.value = Math.Clamp(value, range.x, range.y).ToString(CultureInfo.InvariantCulture); }
        }

        public float valueFloat
        {
            get { return valueInt; }
            set { valueInt = (int)Math.Round(value); }
        }
    }

    public class OpDragger : UIconfig
    {
        public int min = 0;
        public int max = 99;
        public bool disabled;
        public bool held;
        public bool MouseOver;

        public OpDragger(Vector2 pos, string key, int defaultInt = 0) : base(pos, key, defaultInt.ToString(CultureInfo.InvariantCulture))
        {
        }

        public int valueInt
        {
            get { return Math.Clamp(int.Parse(value, CultureInfo.InvariantCulture), min, max); }
            set { this.value = Math.Clamp(value, min, max).ToString(CultureInfo.InvariantCulture); }
        }
    }

    public class OpCheckBox : UIconfig
    {
        public OpCheckBox(Vector2 pos, string key, bool defaultBool = false) : base(pos, key, defaultBool ? "true" : "false")
        {
        }

        public bool valueBool
        {
            get { return value == "true"; }
            set { this.value = value ? "true" : "false"; }
        }
    }

    public class OpColorPicker : UIconfig
    {
        public OpColorPicker(Vector2 pos, string key, string defaultHex) : base(pos, key, defaultHex)
        {
        }

        public static Color HexToColor(string hex)
        {
            return new Color(HexByte(hex, 0) / 255f, HexByte(hex, 2) / 255f, HexByte(hex, 4) / 255f);
        }

        public static string ColorToHex(Color color)
        {
            return ByteOf(color.r).ToString("X2") + ByteOf(color.g).ToString("X2") + ByteOf(color.b).ToString("X2");
        }

        private static int HexByte(string hex, int start)
        {
            return int.Parse(hex.Substring(start, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        private static int ByteOf(float channel)
        {
            return (int)Math.Round(Math.Clamp(channel, 0f, 1f) * 255f);
        }
    }

    public class OpTextBox : UIconfig
    {
        public enum Accept
        {
            StringASCII
        }

        public OpTextBox(Vector2 pos, float width, string key, string defaultValue, Accept accept) : base(pos, key, defaultValue)
        {
        }
    }

    public class OpLabel : UIelement
    {
        public string text;
        public Color color = Color.white;

        public OpLabel(float posX, float posY, string text, bool bigText = false) : base(new Vector2(posX, posY))
        {
            this.text = text;
        }
    }

    public class OpRect : UIelement
    {
        public OpRect(Vector2 pos, Vector2 size, float alpha) : base(pos)
        {
        }
    }

    public class OpImage : UIelement
    {
        public string element;
        public Vector2 scale = new Vector2(1f, 1f);
        public Vector2 anchor = new Vector2(0.5f, 0.5f);
        public Color color = Color.white;

        public OpImage(Vector2 pos, string element) : base(pos)
        {
            this.element = element;
        }

        /// <summary>
        /// Only the name is stored here; the real element also swaps the sprite it shows.
        /// </summary>
        public void ChangeElement(string element)
        {
            this.element = element;
        }

        // Redraws the sprite from scale, anchor and colour; there is nothing drawn here.
        public void OnChange()
        {
        }
    }

    public class OpHoldButton : UItrigger
    {
        public bool greyedOut;

        public OpHoldButton(Vector2 pos, string signal, string text, float fillTime) : base(pos, signal)
        {
        }
    }

    public class OpScrollBox : UIelement
    {
        public List<UIelement> items = new List<UIelement>();

        public OpScrollBox(Vector2 pos, Vector2 size, float contentSize, bool horizontal, bool hasBack, bool hasSlideBar) : base(pos)
        {
        }

        public void AddItems(params UIelement[] elements)
        {
            items.AddRange(elements);
        }
    }
}
