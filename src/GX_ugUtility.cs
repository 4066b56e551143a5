/*
 * Static helpers that build uGUI objects in code. Each create method makes a child through
 * createGo and then attaches components with the matching add method, so the add methods also work
 * on existing objects. createSlider builds a slider hierarchy around caller-supplied background,
 * fill and handle objects, then hands fill and handle to addSlider. Several add methods read the
 * object's RectTransform and need one present, which createGo adds only under a parent that has
 * one.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class GX_ugUtility 
{
    public GX_ugUtility() { }

    // MARK : -.

	public static GameObject createGo( string sName = "", GameObject goParent = null ) 
    {
        GameObject _go = new GameObject(sName);
        // A RectTransform is added only when the parent has one, so UI children get rect layout;
        // with no parent the object stays at the scene root.
        if ( null != goParent ) {
            _go.transform.parent = goParent.transform;
            if ( goParent.GetComponent<RectTransform>() ) {
                _go.AddComponent<RectTransform>();
            }
        }
        // Assigning transform.parent keeps the world pose, so these resets afterwards place the
        // object at the parent's origin with no rotation and unit scale.
        _go.transform.localPosition = Vector3.zero;
        _go.transform.localRotation = Quaternion.identity; 
        _go.transform.localScale = Vector3.one;
        return _go;
	}

    public static GameObject createImage( string sName, GameObject goParent, Sprite sp = null ) 
    {
		GameObject _go = createGo(sName, goParent);
        addImage(_go, sp);
        return _go;
	}

    public static GameObject createText(    string sName, GameObject goParent, Font font, string sText, int nSize, Color color, FontStyle eStyle = FontStyle.Normal, 
        float fLineSpace = 0.5f, TextAnchor eTextAnchor = TextAnchor.MiddleCenter, Material mtl = null, bool bRay = true ) 
    {
        GameObject _go = createGo(sName, goParent);
        addText( _go, font, sText, nSize, color, eStyle, fLineSpace, eTextAnchor, mtl, bRay );
        return _go;
    }

    public static GameObject createScrollView( string sName, GameObject goParent, bool bHorizontal = false, bool bVertical = true, int nMarginW = 0, int nMarginH = 0 ) 
    {
        GameObject _go = createGo(sName, goParent);
        addScrollView(_go, bHorizontal, bVertical, nMarginW, nMarginH);
        return _go;
    }

    public static GameObject createGrid( string sName, GameObject goParent, Vector2 vecCell, Vector2 vecSpace, GridLayoutGroup.Axis eAxis, TextAnchor eTextAnchor, GridLayoutGroup.Constraint eConstraint, int nConstCnt = 1 ) 
    {
        GameObject _go = createGo(sName, goParent);
        addGrid( _go, vecCell, vecSpace, eAxis, eTextAnchor, eConstraint, nConstCnt );
        return _go;
    }

    public static GameObject createButton_none( string sName, GameObject goParent, Sprite sp, UnityAction<GameObject> act ) 
    {
        GameObject _go = createGo(sName, goParent);
        // The Image gives the button a raycast target to receive clicks; addButton_None sets no
        // transition, so pressing shows no visual change.
        addImage(_go, sp);
        addButton_None(_go, act);
        return _go;
    }

    public static GameObject createSlider( 
        string          sName, 
        GameObject      goParent, 
        GameObject      goBg, 
        GameObject      goFill, 
        GameObject      goSlide, 
        int             nMinValue,
        int             nMaxValue,
        UnityAction     <GameObject, float> cbAction, 
        int             nW, 
        int             nMarginS = 0, 
        int             nMarginE = 0, 
        bool			bWhole = false,
        Slider.Direction   eDirection = Slider.Direction.LeftToRight ) 
    {
        // Create Slider.
        GameObject _go = createGo(sName, goParent);
        // Ensured here because createGo adds a RectTransform only under a RectTransform parent;
        // the root starts nW wide with zero height.
        if ( !_go.GetComponent<RectTransform>() ) {
            _go.AddComponent<RectTransform>();
        }
        _go.GetComponent<RectTransform>().sizeDelta = new Vector2(nW, 0);

        // Setup BG.
        if ( null != goBg ) {
            // The background is moved under the slider, sized to its sprite, then widened to nW
            // while keeping the sprite's height.
            goBg.GetComponent<RectTransform>().SetParent( _go.transform );
            goBg.GetComponent<Image>().SetNativeSize();
            goBg.GetComponent<RectTransform>().sizeDelta = new Vector2(nW, goBg.GetComponent<RectTransform>().rect.height);
        }

        // Create Area.
        GameObject goArea = createGo("Area", _go);
        if ( !goArea.GetComponent<RectTransform>() ) {
            goArea.AddComponent<RectTransform>();
        }
        // Area stretches across the slider at mid-height; sizeDelta shrinks it by both margins and
        // the offset recentres it between them. Example: nMarginS 10 and nMarginE 4 make it 14
        // narrower and shift it +3. The division is on ints, so 5 and 0 give 2.
        goArea.GetComponent<RectTransform>().localPosition  = new Vector2( (nMarginS - nMarginE) / 2, 0 );
        goArea.GetComponent<RectTransform>().anchoredPosition = new Vector2( (nMarginS - nMarginE) / 2, 0 );
        goArea.GetComponent<RectTransform>().sizeDelta      = new Vector2( -nMarginS - nMarginE, 0 );
        goArea.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0.5f );
        goArea.GetComponent<RectTransform>().anchorMax = new Vector2(1, 0.5f );

        // Setup Fill.
        if ( null != goFill ) {
            goFill.GetComponent<RectTransform>().SetParent( goArea.transform );
            // Zero width makes the fill match the span its anchors give it, which the Slider sets
            // from its value; the original height is kept.
            goFill.GetComponent<RectTransform>().sizeDelta = new Vector2(0, goFill.GetComponent<RectTransform>().rect.height);
            goFill.GetComponent<RectTransform>().pivot = new Vector2(0, 0.5f);
        }

        // Setup Slide.
        if ( null != goSlide ) {
            goSlide.GetComponent<RectTransform>().SetParent( goArea.transform );
        }

        GX_ugUtility.addSlider( _go, goFill, goSlide, nMinValue, nMaxValue, cbAction, bWhole, eDirection );
        return _go;
    }

    //
    //	=======COMPONENT
    //
    public static void addImage(    GameObject      go, 
                                    Sprite  sp = null, 
                                    bool            bRaycastTarget = true, 
                                    Material        mtl = null, 
                                    Image.Type         eType = Image.Type.Simple ) 
    {
		Image _image 			= go.AddComponent<Image>();
        _image.sprite           = sp;
		_image.raycastTarget 	= bRaycastTarget;
		_image.material 		= mtl;
        _image.type 			= eType;
		// SetNativeSize sizes the object to the sprite's pixel size, replacing any size set
		// before.
		_image.SetNativeSize();
	}

    public static void addText( GameObject      go, 
                                Font            font, 
                                string          sText, 
                                int             nSize, 
                                Color           color, 
                                FontStyle       eStyle = FontStyle.Normal, 
                                float           fLineSpace = 0.5f, 
                                TextAnchor      eTextAnchor = TextAnchor.MiddleCenter, 
                                Material        mtl = null, 
                                bool            bRay = true ) 
    {
        Text _text              = go.AddComponent<Text>();
        _text.font              = font;
        _text.text              = sText;
        _text.fontStyle         = eStyle;
        _text.fontSize          = nSize;
        _text.lineSpacing       = fLineSpace;
        // Text wraps at the width and truncates what overflows vertically; best fit is off, so the
        // size stays nSize.
        _text.supportRichText   = true;
        _text.alignment         = eTextAnchor;
        _text.alignByGeometry   = false;
        _text.horizontalOverflow = UnityEngine.HorizontalWrapMode.Wrap;
        _text.verticalOverflow  = UnityEngine.VerticalWrapMode.Truncate;
        _text.resizeTextForBestFit = false;
        _text.color             = color;
        _text.material          = mtl;
        _text.raycastTarget     = bRay;
    }

    public static void addButton_None( GameObject go, UnityAction<GameObject> cbAction ) 
    {
        Button _btn = go.AddComponent<Button>();
        _btn.interactable = true;
        _btn.transition = Selectable.Transition.None;
        _btn.navigation = Navigation.defaultNavigation;
        if (null != cbAction) {
            // The listener passes the button's own GameObject, so one handler can serve many
            // buttons and tell them apart; a null cbAction adds no listener.
            _btn.onClick.AddListener(() => { cbAction(go); });
        }
    }

    public static void addToggle_Color( GameObject go, UnityAction<GameObject> cbAction, bool bOn ) 
    {
        Toggle _tgl = go.AddComponent<Toggle>();
        _tgl.interactable = true;
        _tgl.navigation = Navigation.defaultNavigation;
        _tgl.isOn = bOn;
        if (null != cbAction) {
            // isOn is set before this listener exists, so the starting state fires no callback;
            // the new value is dropped and the handler must read isOn itself.
            _tgl.onValueChanged.AddListener((bool bTgl)=>{ cbAction(go); } );
        }
    }

    public static void addScrollView( GameObject go, bool bHorizontal, bool bVertical, int nMarginW, int nMarginH ) 
    {
        ScrollRect _sr = go.AddComponent<ScrollRect>();
        _sr.vertical    = bVertical;
        _sr.horizontal  = bHorizontal;
        _sr.scrollSensitivity = 20;
        // go must already have a RectTransform or rt is null and the next line throws. Anchors
        // stretch to the parent, so the margins shrink the view: with the default centre pivot,
        // nMarginW 20 leaves 10 per side.
        RectTransform rt = go.GetComponent<RectTransform>();
        rt.anchorMin        = new Vector2( 0, 0 );
        rt.anchorMax        = new Vector2( 1, 1 );
        rt.anchoredPosition = Vector2.zero;
        rt.sizeDelta = new Vector2( -nMarginW, -nMarginH );

        // The opaque Image only gives the Mask its shape; showMaskGraphic false hides it, so
        // children are clipped to the view without it being drawn.
        Image img = go.AddComponent<Image>();
        img.color = new UnityEngine.Color( 1, 1, 1, 1 );

        Mask mask = go.AddComponent<Mask>();
        mask.showMaskGraphic = false;
    }

    public static void addGrid( GameObject go, Vector2 vecCell, Vector2 vecSpace, 
                                GridLayoutGroup.Axis eAxis, TextAnchor eTextAnchor, GridLayoutGroup.Constraint eConstraint, int nConstCnt = 1 ) 
    {
        GridLayoutGroup gg = go.AddComponent<GridLayoutGroup>();
        gg.cellSize = vecCell;
        gg.spacing  = vecSpace;
        gg.startCorner = GridLayoutGroup.Corner.UpperLeft;
        gg.startAxis = eAxis;
        gg.childAlignment = eTextAnchor;
        gg.constraint = eConstraint;
        gg.constraintCount = nConstCnt;

        RectTransform rt = go.GetComponent<RectTransform>();
        // Anchor and pivot at the parent's top centre, so the grid hangs from the top edge and any
        // height change extends it downward.
        rt.anchorMin = new Vector2( 0.5f, 1 );
        rt.anchorMax = new Vector2( 0.5f, 1 );
        rt.anchoredPosition = Vector2.zero;
        rt.pivot = new Vector2( 0.5f, 1 );
    }

    public static void addContentSizeFitter( GameObject go, ContentSizeFitter.FitMode eHorizontal, ContentSizeFitter.FitMode eVertical ) 
    {
        ContentSizeFitter csf = go.AddComponent<ContentSizeFitter>();
        csf.horizontalFit = eHorizontal;
        csf.verticalFit = eVertical;
    }

    public static void addSlider( 
        GameObject  go, 
        GameObject  goFill, 
        GameObject  goSlide, 
        int         nMinValue,
        int         nMaxValue,
        UnityAction <GameObject, float> cbAction, 
        bool        bWhole = false, 
        Slider.Direction eDirection = Slider.Direction.LeftToRight ) 
    {
        Slider _slider = go.AddComponent<Slider>();
        if (null != goFill) {
            _slider.fillRect = goFill.GetComponent<RectTransform>();
        }
        if (null != goSlide) {
            _slider.handleRect = goSlide.GetComponent<RectTransform>();
        }
        _slider.transition          = Selectable.Transition.None;
        _slider.minValue            = nMinValue;
        _slider.maxValue            = nMaxValue;
        _slider.wholeNumbers        = bWhole;
        _slider.direction           = eDirection;
        // Set before the listener is attached, so this initial 0 does not call cbAction; Slider
        // clamps it into range, so nMinValue 5 starts the slider at 5.
        _slider.value               = 0;
        _slider.onValueChanged.AddListener( (float value)=> { cbAction(go, value); } );
    }
}
