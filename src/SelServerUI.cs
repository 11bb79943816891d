/*
 * Puts a server selection form behind a password step. OpenUI lazily binds the controls once,
 * resets to the password view with empty fields, shows the current server and fills in port 2016.
 * A match against strPass reveals the form. Confirming stores the gate and URL settings when
 * given, passes "ip,port" to the inherited gamemager and opens a restart message.
 */
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

public class SelServerUI:Base
{
    const string strPass = "PLACEHOLDER_PASSWORD";
    private InputField ipinput = null;
    private InputField portinput = null;
    private InputField gateinput = null;
    private InputField passwordinput = null;
    private InputField urlinput = null;
    private GameObject ServerObj = null;
    private GameObject CheckObj = null;
    private Text ErrorText = null;
    private Text iptext = null;
    /// <summary>
    /// iptext doubles as the done flag, so listeners are added only once. Every call hides the
    /// form, shows the password view and empties all fields.
    /// </summary>
    private void Init()
    {
        if (iptext == null)
        {
            ServerObj = Util.Get<Transform>(this.transform, "server").gameObject;
            CheckObj = Util.Get<Transform>(this.transform, "check").gameObject;
            iptext = Util.Get<Text>(this.transform, "server/Image/Text");
            ipinput = Util.Get<InputField>(this.transform, "server/serverip");
            portinput = Util.Get<InputField>(this.transform, "server/port");
            gateinput = Util.Get<InputField>(this.transform, "server/gate");
            urlinput = Util.Get<InputField>(this.transform, "server/url");
            passwordinput = Util.Get<InputField>(this.transform, "check/passworld");
            passwordinput.text = string.Empty;
            ErrorText = Util.Get<Text>(this.transform, "check/Error");
            Button tempBtn = Util.Get<Button>(this.transform, "server/SURE");
            tempBtn.onClick.AddListener(surebtncallback);
            tempBtn = Util.Get<Button>(this.transform, "server/EXIT");
            tempBtn.onClick.AddListener(exitbtncallback);

            tempBtn = Util.Get<Button>(this.transform, "check/sure");
            tempBtn.onClick.AddListener(checkpasswordcallback);

            tempBtn = Util.Get<Button>(this.transform, "check/exit");
            tempBtn.onClick.AddListener(exitbtncallback);
            
        }
        ServerObj.SetActive(false);
        CheckObj.SetActive(true);
        ipinput.text = string.Empty;
        portinput.text = string.Empty;
        gateinput.text = string.Empty;
        urlinput.text = string.Empty;
        passwordinput.text = string.Empty;
        ErrorText.text = string.Empty;
    }

    void checkpasswordcallback()
    {
        // Empty input is ignored without an error message.
        if (passwordinput == null || passwordinput.text==string.Empty)
        {
            return;
        }
        // The comparison is exact and case-sensitive. A mismatch keeps the password view and shows
        // the error text.
        if (strPass.Equals(passwordinput.text))
        {
            ServerObj.SetActive(true);
            CheckObj.SetActive(false);
        }
        else
        {
            ErrorText.text = "Password is error";
        }
    }

    void surebtncallback()
    {
        if (ipinput == null || portinput==null)
        {
            return;
        }

        // IP and port are required, while an empty gate or URL leaves the stored setting
        // unchanged.
        if (ipinput.text == string.Empty || portinput.text == string.Empty)
        {
            return;
        }

        if (gateinput.text != string.Empty)
        {
            Util.SetString(SettingType.set_gateip.ToString(), gateinput.text);
        }

        if (urlinput.text != string.Empty)
        {
            Util.SetString(SettingType.set_cdn.ToString(), urlinput.text);
        }

        // Example: host "host" and port "2016" give "host,2016".
        string strip = ipinput.text + "," + portinput.text;
        gamemager.SetServerIp(strip);
        gamemager.LocalBox.OPenMsg("Restart game!", MsgType.Type_ReStart);
    }

    /// <summary>
    /// Only hides the dialog; the next OpenUI resets it.
    /// </summary>
    void exitbtncallback()
    {
        this.gameObject.SetActive(false);
    }
    public void OpenUI()
    {
        Init();
        this.gameObject.SetActive(true);
        iptext.text = "Server:" + NetManager.GetCurServerIP();
        ipinput.text = string.Empty;
        // Set after Init has cleared the fields, so each open starts with this port.
        portinput.text = "2016";
    }

}
