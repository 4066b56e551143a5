/*
 * A single track button in a BGM selection list. The property setters push title text, level text
 * and sprites into the assigned UI elements. A click plays a confirm sound and asks the owning
 * BGMSetting to select this button's TrackNumber. StartPlaying and StopPlaying switch the playing
 * animation and swap the level face and label colors between the playing and normal palettes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGMSelectComponent : MonoBehaviour {

	public Image ButtonFace;
	public Image LvFace;
	public Image NowPlaying;
	
	public Text TitleLabel;
	public Text LvLabel;

	public Animation PlayingAnimation;

    /// <summary>
    /// Normal palette: white level face with blue text. Playing palette: red-pink face with white
    /// text.
    /// </summary>
    private Color normalBGColor = new Color(1f, 1f, 1f, 1f);
    private Color normalTextColor = new Color(0f, 0.4f, 0.69f, 1f);

    private Color playingBGColor = new Color(1f, 0.25f, 0.35f, 1f);
    private Color playingTextColor = Color.white;

    public int TrackNumber{ get;set; }

    public BGMSetting BGMSetting { get; set; }

    public string TrackTitle
    {
        set {
            // Text labels are optional and guarded against null, but the three Image setters
            // assume their images are assigned.
            if (TitleLabel != null) TitleLabel.text = value;
        }
    }
    public string TrackLevel
    {
        set {
            if (LvLabel != null) LvLabel.text = value;
        }
    }
    public Sprite ButtonSprite
    {
        set {
            ButtonFace.sprite = value;
        }
    }
    public Sprite LVSprite
    {
        set {
            LvFace.sprite = value;
        }
    }
    public Sprite PlayingIcon
    {
        set {
            NowPlaying.sprite = value;
        }
    }

    public void OnSelectThis () {
        // Until a BGMSetting is assigned, a click does nothing, not even the click sound.
        if (this.BGMSetting != null) {
            MC_Sound.getInstance.loadPlaySE("ClickSound_OK", string.Empty);
            this.BGMSetting.SelectBGM(this.TrackNumber);
        }
    }

    public void StartPlaying () {
        PlayingAnimation.Play();
        
        LvFace.color = playingBGColor;
        if (TitleLabel != null) TitleLabel.color = playingTextColor;
        if (LvLabel != null) LvLabel.color = playingTextColor;
    }

    public void StopPlaying()
    {
        PlayingAnimation.Stop();
        // Stopping the animation leaves the icon at whatever scale it had reached, so the scale is
        // reset to 1.
        NowPlaying.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

        LvFace.color = normalBGColor;
        if (TitleLabel != null) TitleLabel.color = normalTextColor;
        if (LvLabel != null) LvLabel.color = normalTextColor;
    }
}
