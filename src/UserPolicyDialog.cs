/*
 * Shows the user-policy dialog, whose accept button can be pressed only after the agree toggle is
 * checked. CheckAgreePolicyButton flips checkAgree and keeps the toggle and button in step with
 * it. Accepting plays a sound, places the Opening prefab under Title/OpeningView, hides
 * Title/UI_Canvas and closes the window through the window manager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UserPolicyDialog : MC_WinBase
{
    #region Properties

    private const string UIAssetPath = "uiparts";

    /// <summary>
    /// Mirrors the toggle state; it starts false to match the unchecked toggle set in Start.
    /// </summary>
    private bool checkAgree;

    #endregion Properties

    #region UnityMethods

    void Awake()
    {
    }

    void Start()
    {
        // The dialog always opens unchecked, with the accept button disabled.
        gameObject.transform.FindChild("Toggle").gameObject.GetComponent<Toggle>().isOn = false;
        gameObject.transform.FindChild("Button").gameObject.transform.FindChild("AcceptButton").gameObject.GetComponent<Button>().interactable = false;
    }
    void OnDestroy()
    {
    }
    void Update()
    {
    }

    #endregion UnityMethods

    #region Methods

    public override void setParam( Dictionary<string, string> dicParam )
    {
    }

    public void OnAcceptButton()
    {
        Singleton<MC_Sound>.getInstance.loadPlaySE("ClickSound_OK", string.Empty );
        GameObject dialogHolder = GameObject.Find( "Title/OpeningView" ).gameObject;
        GameObject openingPrefab = (GameObject)GameObject.Instantiate( Resources.Load( "Graphics/Tutorial/Prefab/Opening" ) );
        openingPrefab.transform.localPosition = Vector3.zero;
        openingPrefab.transform.localScale = Vector3.one;
        // Passing false keeps the zero position and unit scale set above as local values under the
        // new parent.
        openingPrefab.transform.SetParent( dialogHolder.transform, false );
        GameObject dialogCanvas = GameObject.Find("Title/UI_Canvas").gameObject;
        if (dialogCanvas != null)
        {
            dialogCanvas.SetActive(false);
        }

        // Called last, after the opening view is in place and the canvas is hidden.
        Singleton<MC_WindowMng>.getInstance.closeWindow( 0 );
    }

    public void OnGoToPolicyButton()
    {
        Singleton<MC_Sound>.getInstance.loadPlaySE( "ClickSound_OK", string.Empty );
        // The policy page is the configured web URL with "/policy/index.php" appended.
        Application.OpenURL( Singleton<MC_Config>.getInstance.sWebUrl + "/policy/index.php" );
    }

    public void CheckAgreePolicyButton ()
    {
        // Each call flips the agreement and sets the toggle and accept button to match.
        if (checkAgree)
        {
            checkAgree = false;
            gameObject.transform.FindChild("Toggle").gameObject.GetComponent<Toggle>().isOn = false;
            gameObject.transform.FindChild("Button").gameObject.transform.FindChild("AcceptButton").gameObject.GetComponent<Button>().interactable = false;
        }else
        {
            checkAgree = true;
            gameObject.transform.FindChild("Toggle").gameObject.GetComponent<Toggle>().isOn = true;
            gameObject.transform.FindChild("Button").gameObject.transform.FindChild("AcceptButton").gameObject.GetComponent<Button>().interactable = true;
        }
    }
    #endregion Methods
}
