using System.Collections;
using System.Collections.Generic;

namespace QuaviNex
{
    /// <summary>
    /// チケット情報クラス (queryTicketStatus の結果の1件)
    /// </summary>
    public class Ticket : PluginObjectBase
    {
        private const string KEY_TICKETS = "tickets";

        private Ticket(Hashtable jsonData) : base(jsonData)
        {

        }

        /// <summary>
        /// json データの tickets 配列からチケット一覧を作る
        /// </summary>
        public static List<Ticket> parseList(string json)
        {
            List<Ticket> tickets = new List<Ticket>();
            Hashtable data = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;
            // A missing or non-array tickets field gives an empty list.
            ArrayList list = data[KEY_TICKETS] as ArrayList;
            if (list != null)
            {
                foreach (object ticket in list)
                {
                    tickets.Add(new Ticket(ticket as Hashtable));
                }
            }
            return tickets;
        }
    }
}
