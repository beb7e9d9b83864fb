/*
 * User account details as stored in the registry user_info JSON. UpdateDate starts as the time of
 * construction and is overwritten when the JSON supplies a value.
 */
using System;

namespace Uninstall.Utils
{
    public class UserInfo
    {
        public UserInfo()
        {
            UpdateDate = DateTime.Now;
        }
        public string UserName { get; set; }
        public bool IsVIP { get; set; }
        public string ExpiredDate { get; set; }
        public string ShowName { get; set; }
        public string UnionId { get; set; }
        public int? VipType { get; set; }
        public string EvritraId { get; set; }
        public string EvritraAccount { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
