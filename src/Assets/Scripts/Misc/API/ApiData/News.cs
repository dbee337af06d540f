using System.Collections.Generic;

namespace ApiData
{
    /// <summary>
    /// お知らせ・バナー
    /// </summary>
    public class News
    {
        public int id { get; set; }
        /// <summary> 種別（NewsType） </summary>
        public int type { get; set; }
        public int category_id { get; set; }
        /// <summary> 優先度 </summary>
        public int priority { get; set; }
        /// <summary> 既読（1:既読） </summary>
        public int read { get; set; }
        public string article_url { get; set; }

        public bool IsRead()
        {
            // Only 1 counts as read; 0, 2 or any other value is unread.
            return read == 1;
        }
    }

    /// <summary>
    /// ユーザーのお知らせ
    /// </summary>
    public class UserNews
    {
        /// <summary> 未読数 </summary>
        public int unread { get; set; }
        /// <summary>
        /// unread is sent separately, so it need not match the unread entries in this list.
        /// </summary>
        public List<News> news { get; set; }
    }
}
