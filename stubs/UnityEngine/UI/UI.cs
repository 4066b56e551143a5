// Stand-in for UnityEngine.UI: the widgets keep their values and raise their events
// (Button.onClick, Toggle/Slider.onValueChanged); layout components are plain holders.
// Text.preferredWidth/Height come from the text's length and font size.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// Declares the UI widget, graphic and layout types as property holders; Toggle and Slider
	/// invoke onValueChanged only when a set changes the stored value, and Slider clamps, and
	/// rounds with wholeNumbers, before that comparison.
	/// </summary>
	public struct Navigation { public static Navigation defaultNavigation => new Navigation(); }

	public abstract class UIBehaviour : MonoBehaviour { }

	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		Material mat;
		/// <summary>
		/// In this stub each Graphic lazily creates its own material, whereas Unity returns one
		/// shared default UI material when none is set.
		/// </summary>
		public virtual Material material { get => mat ??= new Material((Shader)null) { name = "Default UI Material" }; set => mat = value; }
		public virtual void SetNativeSize() { }
	}
	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public override void SetNativeSize() { if (sprite != null) ((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool alignByGeometry { get; set; }
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public float lineSpacing { get; set; } = 1f;
		public bool resizeTextForBestFit { get; set; }
		public bool supportRichText { get; set; } = true;
		string[] Lines => (text ?? "").Split('\n');
		public float preferredWidth { get { int n = 0; foreach (var l in Lines) n = Math.Max(n, l.Length); return n * fontSize; } }
		public float preferredHeight => Lines.Length * fontSize * lineSpacing;
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		public bool interactable { get; set; } = true;
		public Navigation navigation { get; set; }
		public Transition transition { get; set; } = Transition.ColorTint;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		bool value;
		public bool isOn { get => value; set { if (this.value == value) return; this.value = value; onValueChanged.Invoke(value); } }
	}

	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public Direction direction { get; set; }
		public RectTransform fillRect { get; set; }
		public RectTransform handleRect { get; set; }
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }
		float v;
		public float value
		{
			get => v;
			set
			{
				var n = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) n = Mathf.Round(n);
				if (n == v) return;
				v = n;
				onValueChanged.Invoke(n);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		float v;
		/// <summary>
		/// A set here only clamps to 0..1; Unity's Scrollbar also raises onValueChanged, which this
		/// stub does not declare.
		/// </summary>
		public float value { get => v; set => v = Mathf.Clamp01(value); }
	}

	public class InputField : Selectable
	{
		string value = "";
		// Shows its text in textComponent, which a scene wires; unwired, the Text of its child "Text".
		public Text textComponent { get; set; }
		/// <summary>
		/// Unlike Unity's InputField, this setter raises no onValueChanged; it stores the text,
		/// null as empty, and copies it to the label.
		/// </summary>
		public string text { get => value; set { this.value = value ?? ""; (textComponent ??= transform.Find("Text").GetComponent<Text>()).text = this.value; } }
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public bool inertia { get; set; } = true;
		public float scrollSensitivity { get; set; } = 1f;
	}

	public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
	public class Shadow : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
	}
	public class Outline : Shadow { }

	public class LayoutElement : UIBehaviour
	{
		public float preferredWidth { get; set; } = -1;
		public float preferredHeight { get; set; } = -1;
	}
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit { get; set; }
		public FitMode verticalFit { get; set; }
	}
	public abstract class LayoutGroup : UIBehaviour { public TextAnchor childAlignment { get; set; } }
	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
		public enum Axis { Horizontal, Vertical }
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
		public Corner startCorner { get; set; }
		public Axis startAxis { get; set; }
		public Constraint constraint { get; set; }
		public int constraintCount { get; set; } = 2;
	}
}

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }
}
