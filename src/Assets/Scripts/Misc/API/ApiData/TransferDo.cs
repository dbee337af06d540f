using UnityEngine;

namespace ApiData
{
    public class TransferDo
    {
        /// <summary> UserID </summary>
        public string user_id { get; set; }
        /// <summary> crypted UserID </summary>
        public string crypted_user_id { get; set; }
        /// <summary> 連携サービスのユーザーID </summary>
        public string miladex_user_id { get; set; }
        /// <summary> アカウント情報 </summary>
        public ApiData.AccountInfo account_info { get; set; }

        public bool IsSamePhone;

        public void Dump()
        {
            // account_info is joined through its ToString, which AccountInfo does not override.
            // This prints the type name rather than the account and password, and a null value
            // prints as empty.
            Debug.Log(user_id + ":" + crypted_user_id + ":" + miladex_user_id + ":" + account_info);
        }
    }

    public class AccountInfo
    {
        /// <summary> アカウント名 </summary>
        public string acount { get; set; }
        /// <summary> パスワード </summary>
        public string password { get; set; }

        public void Dump()
        {
            // The password is never printed; a fixed mask takes its place.
            Debug.Log(acount + ":" + "****");
        }
    }

    /// <summary>
    /// status holds its codes as strings ("0", "1", "2"), so compare it against strings, not ints.
    /// </summary>
    public class TransferInfo
    {
        /// <summary> 引継ぎを行ったユーザーID </summary>
        public string user_id { get; set; }
        /// <summary> 確認コード </summary>
        public string code { get; set; }
        /// <summary> 引継ぎステータス 0未引継,1確認コード発行,2引継済 </summary>
        public string status { get; set; }
        /// <summary> 引継の有効期限 </summary>
        public string limit_date { get; set; }
        /// <summary> 暗号化したユーザーID </summary>
        public string crypted_user_id { get; set; }
        public void Dump()
        {
            // The confirmation code is masked the same way as a password.
            Debug.Log(user_id + " : " + "****" + " : " + status + " : " + limit_date + " : " + crypted_user_id);
        }
    }

    public class TransferResult
    {
        /// <summary> Result </summary>
        public bool result { get; set; }
        /// <summary> ResultMessage </summary>
        public string result_message { get; set; }
        public void Dump()
        {
            Debug.Log(result);
        }
    }
}
