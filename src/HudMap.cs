/*
 * Drives the map's side buttons. Each tap on a named child, made while the game phase is WaitUser,
 * sends an Open message to the interface controller. On each rotation event the group is rescaled
 * for the orientation and placed at the camera-relative point posX, posY. SetCountMail shows or
 * hides the unread-mail badge.
 */
using UnityEngine;

public class HudMap : MonoBehaviour
{
    /// <summary>
    /// Camera-relative coordinates passed to Base.objPositionCam together with this object.
    /// </summary>
    public float posX;
    public float posY;

    void OnEnable()
    {
        InterfaceController.OnRotateSecond += new InterfaceController.RotateActionSecond(SetPosition);


    }
    void OnDisable()
    {
        InterfaceController.OnRotateSecond -= new InterfaceController.RotateActionSecond(SetPosition);
    }
    void Start()
    {
    }
    void OnLevelWasLoaded()
    {
    }

    void Update()
    {
        // Taps made in any phase other than WaitUser are ignored by every button here.
        if (BaseController.touchEventBeganByObject(gameObject, "b_settings") && Base.GamePhase == Phases.WaitUser)
        {
            Base.sendMessageToObject("InterfaceController", "OpenSettings");
        }
        if (BaseController.touchEventBeganByObject(gameObject, "b_invitefriends") && Base.GamePhase == Phases.WaitUser)
        {
            Base.sendMessageToObject("InterfaceController", "OpenInviteFriends");
        }
        if (BaseController.touchEventBeganByObject(gameObject, "b_sendlives") && Base.GamePhase == Phases.WaitUser)
        {
            Base.sendMessageToObject("InterfaceController", "OpenSendLives");
        }
        if (BaseController.touchEventBeganByObject(gameObject, "b_mail") && Base.GamePhase == Phases.WaitUser)
        {
            Base.sendMessageToObject("InterfaceController", "OpenMail");
        }
        if (BaseController.touchEventBeganByObject(gameObject, "b_games") && Base.GamePhase == Phases.WaitUser)
        {
            Base.sendMessageToObject("InterfaceController", "OpenGames");
        }

    }

    void SetPosition()
    {
        // Scale is set only for the two named orientations; any other value keeps the previous
        // scale but still repositions.
        if (Base.ScreenOrient() == GameOrient.Landscape)
        {

            gameObject.transform.localScale = new Vector3(0.8f, 0.8f, gameObject.transform.localScale.z);

        }
        if (Base.ScreenOrient() == GameOrient.Portrait)
        {
            gameObject.transform.localScale = new Vector3(1f, 1f, gameObject.transform.localScale.z);

        }
        transform.position = Base.objPositionCam(gameObject, posX, posY);

    }

    /// <summary>
    /// A count of zero or less hides the badge and clears the text; e.g. 3 shows the badge with
    /// "3".
    /// </summary>
    public void SetCountMail(int count)
    {
        if(count>0)
        {
            Base.getChildObjectByName(gameObject, "mail_num").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = true;
            Base.getChildObjectByName(gameObject, "mail_text").GetComponent<TextMesh>().text = count.ToString();

        }
        else
        {
            Base.getChildObjectByName(gameObject, "mail_num").GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled = false;
            Base.getChildObjectByName(gameObject, "mail_text").GetComponent<TextMesh>().text = string.Empty;

        }
    }
}
