/*
 * Lets the player register, view and change the email and password used to move their account to
 * another device. Init picks the first screen from PlayerPrefs: a saved masked password opens the
 * info panel, otherwise the new-registration form opens. m_Step records which of the four panels
 * is active, so OnClick_Ok knows which fields to check with CheckString and which server coroutine
 * to start; OnChange moves from the info panel to a change panel. Each coroutine blocks the UI,
 * waits for ApiDataManager and, on success, updates m_TxtMail or m_TxtPass, PlayerPrefs and the
 * info texts before returning to INFO. The password is kept on the device only as a masked string
 * and a salted PBKDF2 hash.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;


public class PopupTransferCode : UIPopup {

    /// <summary>
    /// OnChange compares its int argument against these values, so CHANGE_MAIL must stay 2 and
    /// CHANGE_PASS must stay 3.
    /// </summary>
    private enum MenuTransfar  
    {
        INFO = 0,   // 引き継ぎ中（変更の際は、メール・パスの入力）
        INPUT = 1,  // 新規登録の画面
        CHANGE_MAIL = 2, // メールアドレス変更画面
        CHANGE_PASS = 3, //パスワード変更画面
    }

    /// <summary>
    /// The order matters: CheckString treats every value up to MAIL_NEW as an email check and every
    /// value from PASS_OLD on as a password check, so a new member must sit inside the right group.
    /// </summary>
    private enum TypeCheckTransfar
    {
        /// <summary> メールチェック </summary>
        MAIL = 0,
        /// <summary> メールチェック（旧メール） </summary>
        MAIL_OLD,
        /// <summary> メールチェック（新メール） </summary>
        MAIL_NEW,

        /// <summary> パスワードチェック（旧パス） </summary>
        PASS_OLD,
        /// <summary> パスワードチェック１回目 </summary>
        PASS1,
        /// <summary> パスワードチェック２回目 </summary>
        PASS2,
    }

    //機種変更を登録する画面
    [SerializeField]
    private GameObject m_ObjInfo;

    //機種変更の新規登録
    [SerializeField]
    private GameObject  m_ObjInput;
    //メアド変更画面
    [SerializeField]
    private GameObject  m_ObjChangeMail;
    //パス変更画面
    [SerializeField]
    private GameObject  m_ObjChangePass;

    //登録済みのメアド
    [SerializeField]
    private UnityEngine.UI.Text m_TxtInfoMail;
    //登録済みのパスワード
    [SerializeField]
    private UnityEngine.UI.Text m_TxtInfoPass;

    //新規登録・ユーザー名のinput
    [SerializeField]
    private UnityEngine.UI.InputField m_InputMail;
    //新規登録・パスワードのinput
    [SerializeField]
    private UnityEngine.UI.InputField m_InputPass1;
    //新規登録・パスワードのinput（確認）
    [SerializeField]
    private UnityEngine.UI.InputField m_InputPass2;

    /// <summary> 新規登録・ユーザー名の警告 </summary>
    [SerializeField]
    private UnityEngine.UI.Text m_TxtInputMailCaution;   
    /// <summary> 新規登録・パスワードの警告 </summary>
    [SerializeField]
    private UnityEngine.UI.Text m_TxtInputPass1Caution;  
    /// <summary> 新規登録・パスワードの警告（確認） </summary>
    [SerializeField]
    private UnityEngine.UI.Text m_TxtInputPass2Caution;  

    //メール変更・旧ユーザー名のinput
    [SerializeField]
    private UnityEngine.UI.InputField m_ChangeMailOld;
    //メール変更・新ユーザー名のinput
    [SerializeField]
    private UnityEngine.UI.InputField m_ChangeMailNew;

    /// <summary> メール変更・メールアドレス（旧）の警告 </summary>
    [SerializeField]
    private UnityEngine.UI.Text m_TxtInputMailOldCaution;   
    /// <summary> メール変更・メールアドレス（新）の警告 </summary>
    [SerializeField]
    private UnityEngine.UI.Text m_TxtInputMailNewCaution;  

    //パス変更・旧パスワードのinput
    [SerializeField]
    private UnityEngine.UI.InputField m_ChangePassOld;

    //パス変更・パスワードのinput
    [SerializeField]
    private UnityEngine.UI.InputField m_ChangePass1;
    //パス変更・パスワードのinput（確認）
    [SerializeField]
    private UnityEngine.UI.InputField m_ChangePass2;

    /// <summary> パス変更・パスワード（旧）の警告 </summary>
    [SerializeField]
    private UnityEngine.UI.Text m_TxtChangePassOldCaution;   
    /// <summary> パス変更・パスワードの警告 </summary>
    [SerializeField]
    private UnityEngine.UI.Text m_TxtChangePass1Caution;  
    /// <summary> パス変更・パスワードの警告（確認） </summary>
    [SerializeField]
    private UnityEngine.UI.Text m_TxtChangePass2Caution;  

    /// <summary>
    /// These keys are public because PopupTransferCodeInput writes the same mail key and calls
    /// SavePass after a device transfer.
    /// </summary>
    public const string SAVE_TOKEN_MAIL = "Transfar_Mail";
    public const string SAVE_TOKEN_PASS = "Transfar_Pass";
    /// <summary>
    /// The stored value has the form "salt:hash", with both parts Base64; PassHash builds it and
    /// IsSavedPass reads it.
    /// </summary>
    public const string SAVE_TOKEN_PASS_HASH = "Transfar_PassHash";
    private const int PASS_HASH_ITERATIONS = 10000;
    /// <summary>
    /// This is an inclusive length range checked by CheckString for PASS1; TransfarPass also
    /// returns nothing for strings shorter than MIN_PASS.
    /// </summary>
    private const int MIN_PASS = 6; 
    private const int MAX_PASS = 12; 
    /// <summary>
    /// This is the number of leading characters TransfarPass leaves visible; it replaces the rest
    /// with asterisks.
    /// </summary>
    private const int DRAW_PASS = 4; 

    private ApiData.TransferInfo transferInfo;

    /// <summary>
    /// This selects the branch in OnClick_Ok. Only Init, OnChange and the success paths of the
    /// coroutines set it.
    /// </summary>
    private MenuTransfar m_Step;    // 現在のSTEP

    /// <summary>
    /// After Init, m_TxtPass holds the masked string read from PlayerPrefs. After a successful
    /// create or password change it holds the entry as typed.
    /// </summary>
    string m_TxtMail = string.Empty;
    string m_TxtPass = string.Empty;

    public override void Init(Dictionary<string, object> _Data, Action<object> _CallBackOnDone) 
    {
        base.Init(_Data, _CallBackOnDone);

        m_TxtMail = PlayerPrefs.GetString(SAVE_TOKEN_MAIL, string.Empty);
        m_TxtPass = PlayerPrefs.GetString(SAVE_TOKEN_PASS, string.Empty);
        Debug.Log("***** m_TxtMail : " + m_TxtMail);

        // Only the saved password decides the screen, so a saved mail with no saved password still
        // opens the registration form.
        if (!string.IsNullOrEmpty(m_TxtPass))
        {
            m_Step = MenuTransfar.INFO;

            m_TxtInfoMail.text = m_TxtMail;
            // m_TxtPass is already masked here, for example "abcd****". Masking it again keeps the
            // first four characters and pads to the same length, so the string does not change.
            m_TxtInfoPass.text = TransfarPass(m_TxtPass);

            // 引き継ぎ情報表示
            m_ObjInfo.SetActive(true);
        }
        else
        {
            m_Step = MenuTransfar.INPUT;

            // The form starts with no warnings shown.
            m_TxtInputMailCaution.text = string.Empty;
            m_TxtInputPass1Caution.text = string.Empty;
            m_TxtInputPass2Caution.text = string.Empty;

            // 新規登録画面表示
            m_ObjInput.SetActive(true);
        }
    }

    /// <summary>
    /// This is bound to the OK button. When any check fails, it stops after filling in the warnings
    /// and sends no request.
    /// </summary>
    public void OnClick_Ok()
    {
        switch (m_Step)
        {
            case MenuTransfar.INFO:
                Hide();
                break;

            case MenuTransfar.INPUT:
                m_TxtInputMailCaution.text = string.Empty;
                m_TxtInputPass1Caution.text = string.Empty;
                m_TxtInputPass2Caution.text = string.Empty;

                // All three checks run before the test, so every warning shows at once. The
                // confirmation check gets the first entry as str1 and the second entry as str2, so
                // its blank test looks at the first entry.
                m_TxtInputMailCaution.text = CheckString(TypeCheckTransfar.MAIL, m_InputMail.text);
                m_TxtInputPass1Caution.text = CheckString(TypeCheckTransfar.PASS1, m_InputPass1.text);
                m_TxtInputPass2Caution.text = CheckString(TypeCheckTransfar.PASS2, m_InputPass1.text, m_InputPass2.text);

                if (!string.IsNullOrEmpty(m_TxtInputMailCaution.text)
                    || !string.IsNullOrEmpty(m_TxtInputPass1Caution.text)
                    || !string.IsNullOrEmpty(m_TxtInputPass2Caution.text)
                )
                {
                    break;
                }

                    StartCoroutine(TransferAccountCreate());
                break;

            case MenuTransfar.CHANGE_MAIL:
                // MAIL_OLD must equal the saved mail, and MAIL_NEW must differ from it.
                m_TxtInputMailOldCaution.text = CheckString(TypeCheckTransfar.MAIL_OLD, m_ChangeMailOld.text);
                m_TxtInputMailNewCaution.text = CheckString(TypeCheckTransfar.MAIL_NEW, m_ChangeMailNew.text);

                if (!string.IsNullOrEmpty(m_TxtInputMailOldCaution.text)
                    || !string.IsNullOrEmpty(m_TxtInputMailNewCaution.text)
                )
                {
                    Debug.Log("!!!!! CHANGE_MAIL error.");
                    break;
                }

                StartCoroutine(TransferAccountEdit());
                break;

            case MenuTransfar.CHANGE_PASS:
                // PASS_OLD is checked against the saved hash. PASS1 checks the length and rejects
                // the current password. PASS2 compares the two new entries.
                m_TxtChangePassOldCaution.text = CheckString(TypeCheckTransfar.PASS_OLD, m_ChangePassOld.text);
                m_TxtChangePass1Caution.text = CheckString(TypeCheckTransfar.PASS1, m_ChangePass1.text);
                m_TxtChangePass2Caution.text = CheckString(TypeCheckTransfar.PASS2, m_ChangePass1.text, m_ChangePass2.text);

                if (!string.IsNullOrEmpty(m_TxtChangePassOldCaution.text)
                    || !string.IsNullOrEmpty(m_TxtChangePass1Caution.text)
                    || !string.IsNullOrEmpty(m_TxtChangePass2Caution.text)
                )
                {
                    Debug.Log("!!!!! CHANGE_PASS error.");
                    break;
                }

                    StartCoroutine(TransferPasswordEdit());
                break;
        }
    }

    /// <summary>
    /// Masks a password for display. For the 9-character "abcdefghi" it keeps "abcd" and adds 9 − 4
    /// = 5 asterisks, giving "abcd*****". Input shorter than MIN_PASS returns an empty string.
    /// </summary>
    private static string TransfarPass(string pass)
    {
        if(pass.Length >= MIN_PASS)
        {
            string pass_new = string.Empty;
            pass_new = pass.Substring(0, 4);
            Debug.Log("*** pass_new 4 : " + pass_new);
            if(pass.Length - DRAW_PASS > 0)
            {
                for(int i = 0; i < pass.Length - DRAW_PASS; i++)
                {
                    pass_new += "*";
                }
            }
            Debug.Log("*** pass_new finish : " + pass_new);
            return pass_new;
        }
        else
        {
            return string.Empty;
        }
    }

    // パスワードそのものは端末に残さず、表示用の伏せ字と照合用のハッシュだけを保存する
    public static void SavePass(string pass)
    {
        // Each save draws a new random 16-byte salt, so the same password gives a different stored
        // hash each time. IsSavedPass therefore reads the salt back from the stored value.
        var salt = new byte[16];
        using (var rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(salt);
        }
        // Init later reads this masked form into m_TxtPass.
        PlayerPrefs.SetString(SAVE_TOKEN_PASS, TransfarPass(pass));
        PlayerPrefs.SetString(SAVE_TOKEN_PASS_HASH, PassHash(pass, salt));
    }

    /// <summary>
    /// Derives 32 bytes with PBKDF2 (HMAC-SHA256, 10000 iterations) and returns Base64(salt) + ":"
    /// + Base64(key). A 16-byte salt gives 24 characters and the 32-byte key gives 44, so the
    /// result is 69 characters long.
    /// </summary>
    private static string PassHash(string pass, byte[] salt)
    {
        using (var kdf = new Rfc2898DeriveBytes(pass, salt, PASS_HASH_ITERATIONS, HashAlgorithmName.SHA256))
        {
            return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(kdf.GetBytes(32));
        }
    }

    // 保存済のパスワードと一致するか
    private static bool IsSavedPass(string pass)
    {
        string saved = PlayerPrefs.GetString(SAVE_TOKEN_PASS_HASH, string.Empty);
        // Rebuilds the hash from the salt before the colon and compares the whole string. When
        // nothing is saved, the Length test returns false before any parsing.
        return saved.Length > 0 && PassHash(pass, Convert.FromBase64String(saved.Split(':')[0])) == saved;
    }

    // [おしおき]お問い合わせボタンを押下したときの処理
    public void OnInquiry()
    {
        // Builds the inquiry page URL from the id returned by GetCybId and opens it with
        // Application.OpenURL.
        string cybid = CryptographicProtection.GetCybId();

        string url = GlobalSettings.ContactPage(cybid);

        Debug.Log("------------------------------ OnInquiry() --- cybId : " + cybid + " / url : " + url);

        Application.OpenURL(url);
    }

    // メールアドレス＆パスワード変更への画面遷移
    public void OnChange(int index)
    {
        // UI buttons call this with the panel number, and values other than 2 and 3 do nothing.
        // Each branch clears its input fields so earlier entries are not shown again.
        if(index == (int)MenuTransfar.CHANGE_MAIL)
        {
            m_ChangeMailOld.text = string.Empty;
            m_ChangeMailNew.text = string.Empty;

            m_Step = (MenuTransfar)index;
            m_ObjInfo.SetActive(false);
            m_ObjChangeMail.SetActive(true);
        }
        else if (index == (int)MenuTransfar.CHANGE_PASS)
        {
            m_ChangePassOld.text = string.Empty;
            m_ChangePass1.text = string.Empty;
            m_ChangePass2.text = string.Empty;

            m_Step = (MenuTransfar)index;
            m_ObjInfo.SetActive(false);
            m_ObjChangePass.SetActive(true);
        }
    }

    /// <summary>
    /// indexの値が指している値がinputの値がnullもしくは空白だったか出力する
    /// </summary>
    /// <returns></returns>
    private string CheckString(TypeCheckTransfar type, string str1 , string str2 = "")
    {
        Debug.Log("---------- PopupTransferCode.CheckString(type : " + type + ")");

        // Returns the message of the first rule that fails, or an empty string when all rules
        // pass; callers treat an empty result as valid. The order is: blank, length (PASS1), match
        // (PASS2), old and new mail against m_TxtMail, then old and new password against the saved
        // hash. For example, PASS1 with "abc" returns the length message before the hash test
        // runs. The blank tests use IsNullOrEmpty, so a string of spaces counts as input.
        string str_error = string.Empty;

        // メールアドレスのnull・空白チェック
        if (type <= TypeCheckTransfar.MAIL_NEW && string.IsNullOrEmpty(str1))
        {
            Debug.Log("!!! mail blank !!!");
            str_error = "メールアドレスを入力してください";
            return str_error;
        }

        // パスワードのnull・空白チェック
        if (TypeCheckTransfar.PASS_OLD <= type && string.IsNullOrEmpty(str1))
        {
            Debug.Log("*** m_InputPass blank.");
            str_error = "パスワードを入力してください";
            return str_error;
        }

        // パスワードの文字数チェック
        if (type == TypeCheckTransfar.PASS1)
        {
            // Limits are inclusive: 6 and 12 characters pass, 5 and 13 fail.
            if (str1.Length < MIN_PASS || MAX_PASS < str1.Length)
            {
                Debug.Log("*** m_InputPass1 length : " + str1.Length);
                str_error = "パスワードは" + MIN_PASS + "～" + MAX_PASS + "文字で設定してください";
                return str_error;
            }
        }

        // パスワードの一致チェック
        if (type == TypeCheckTransfar.PASS2)
        {
            if(str1 != str2)
            {
                Debug.Log("*** pass2 mismatch.");
                str_error = "1回目の入力内容と一致しません";
                return str_error;
            }
        }

        // メールアドレスの変更
        if (type == TypeCheckTransfar.MAIL_OLD)
        {
            // The old mail must match m_TxtMail exactly, including letter case.
            if (str1 != m_TxtMail)
            {
                Debug.Log("*** old mail : " + m_TxtMail + " / input : " + str1);
                str_error = "登録済のメールアドレスと一致しません";
                return str_error;
            }
        }
        Debug.Log("*** new mail : " + m_TxtMail + " / input : " + str1);
        if (type == TypeCheckTransfar.MAIL_NEW)
        {
            // The new mail only has to differ from the current one; its format is not checked
            // here.
            if (str1 == m_TxtMail)
            {
                Debug.Log("*** new mail : " + m_TxtMail + " / input : " + str1);
                str_error = "新しいメールアドレスを入力してください";
                return str_error;
            }
        }

        // パスワードの変更
        if (type == TypeCheckTransfar.PASS_OLD)
        {
            if (!IsSavedPass(str1))
            {
                Debug.Log("*** old pass mismatch.");
                str_error = "登録済のパスワードと一致しません";
                return str_error;
            }
        }
        // On first registration no hash is stored, so IsSavedPass returns false and this rule
        // cannot fail.
        if (type == TypeCheckTransfar.PASS1)
        {
            if (IsSavedPass(str1))
            {
                Debug.Log("*** input pass1 same as current.");
                str_error = "新しいパスワードを入力してください";
                return str_error;
            }
        }

        return str_error;
    }

    //メール、パスの新規登録
    IEnumerator TransferAccountCreate()
    {
        // UIを操作できないようにする
        UIManager.ConnectionWait(true);

        // Sends the mail and both password entries, then polls IsBusy once per frame until the
        // request ends. If PacketSuccession is false, the coroutine ends with no dialog and no
        // state change, leaving the form as it was.
        int packetNumber = StaticMonoBehaviour<ApiDataManager>.instance.RequestTransferAccountCreate(m_InputMail.text, m_InputPass1.text, m_InputPass2.text);
        while (StaticMonoBehaviour<ApiDataManager>.instance.IsBusy)
        {
            yield return null;
        }

        // UIを操作できないようにする
        UIManager.ConnectionWait(false);

        if (HTTP.PacketSuccession(packetNumber))
        {
            ApiData.TransferResult data = (ApiData.TransferResult)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.TRANSFER_RESULT);

            if (data.result)
            {
                // The server accepted the request, so the in-memory values, info texts and
                // PlayerPrefs are updated together, and then the info panel replaces the form.
                m_TxtMail = m_InputMail.text;
                m_TxtPass = m_InputPass1.text;

                m_TxtInfoMail.text = m_TxtMail;
                m_TxtInfoPass.text = TransfarPass(m_TxtPass);

                PlayerPrefs.SetString(SAVE_TOKEN_MAIL, m_TxtMail);
                SavePass(m_TxtPass);

                m_ObjInput.SetActive(false);
                m_ObjInfo.SetActive(true);

                m_Step = MenuTransfar.INFO;
            }
            else
            {
                // When the server rejects the request, its result_message is shown in a common
                // dialog and m_Step stays INPUT so the user can try again.
                var param = new Dictionary<string, object>();
                param["title"] = "引継コード登録エラー";
                param["message"] = data.result_message;
                param["type"] = PopupDialg.DIALOG_TYPE.NOMAL;
                UIManager.ShowPopup("PopupCommon", param);
            }
        }
    }
    // メールアドレス変更処理
    IEnumerator TransferAccountEdit()
    {
        // UIを操作できないようにする
        UIManager.ConnectionWait(true);

        // The arguments go in this order: new mail first, then the old mail.
        int packetNumber = StaticMonoBehaviour<ApiDataManager>.instance.RequestTransferAccountEdit(m_ChangeMailNew.text , m_ChangeMailOld.text);
        while(StaticMonoBehaviour<ApiDataManager>.instance.IsBusy)
        {
            yield return null;
        }

        // UIを操作できないようにする
        UIManager.ConnectionWait(false);

        if(HTTP.PacketSuccession(packetNumber))
        {
            ApiData.TransferResult data = (ApiData.TransferResult)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.TRANSFER_RESULT);

            if(data.result)
            {
                // The password is untouched here, so the info panel shows the masked m_TxtPass
                // again, which masking leaves unchanged.
                m_TxtMail = m_ChangeMailNew.text;
                PlayerPrefs.SetString(SAVE_TOKEN_MAIL, m_TxtMail);

                m_TxtInfoMail.text = m_TxtMail;
                m_TxtInfoPass.text = TransfarPass(m_TxtPass);

                m_ObjChangeMail.SetActive(false);
                m_ObjInfo.SetActive(true);

                m_Step = MenuTransfar.INFO;

            }
            else
            {
                var param = new Dictionary<string, object>();
                param["title"] = "メールアドレス変更エラー";
                param["message"] = data.result_message;
                param["type"] = PopupDialg.DIALOG_TYPE.NOMAL;
                UIManager.ShowPopup("PopupCommon", param);
            }
        }

    }
    //パスワードを変更する
    IEnumerator TransferPasswordEdit()
    {
        // UIを操作できないようにする
        UIManager.ConnectionWait(true);

        // Sends the two new entries and then the old entry.
        int packetNumber = StaticMonoBehaviour<ApiDataManager>.instance.RequestTransferPasswordEdit(m_ChangePass1.text, m_ChangePass2.text, m_ChangePassOld.text);
        while(StaticMonoBehaviour<ApiDataManager>.instance.IsBusy)
        {
            yield return null;
        }

        // UIを操作できないようにする
        UIManager.ConnectionWait(false);

        if(HTTP.PacketSuccession(packetNumber))
        {
            ApiData.TransferResult data = (ApiData.TransferResult)StaticMonoBehaviour<ApiDataManager>.instance.GetApiData(ApiDataEnum.TRANSFER_RESULT);

            if (data.result)
            {
                // The saved hash is replaced only after the server confirms. A failed request
                // therefore leaves IsSavedPass checking against the old password.
                m_TxtPass = m_ChangePass1.text;
                SavePass(m_TxtPass);

                m_TxtInfoMail.text = m_TxtMail;
                m_TxtInfoPass.text = TransfarPass(m_TxtPass);

                m_ObjChangePass.SetActive(false);
                m_ObjInfo.SetActive(true);

                m_Step = MenuTransfar.INFO;
            }
            else
            {
                // When the request fails, the change panel stays open with its entries so the user
                // can correct them.
                var param = new Dictionary<string, object>();
                param["title"] = "パスワード変更エラー";
                param["message"] = data.result_message;
                param["type"] = PopupDialg.DIALOG_TYPE.NOMAL;
                UIManager.ShowPopup("PopupCommon", param);
            }
        }
    }
}
