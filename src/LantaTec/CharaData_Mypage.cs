/*
 * A serializable record of a character placed on the my page screen: an item id, a name, a display
 * resource with its type, a position number and a voice resource.
 */
using UnityEngine;
using System;

namespace LantaTec {
    [Serializable]
    public class CharaData_Mypage
    {
        public int		item_id;          
        public string	name;
        public string	resource;
        public string	resource_type;
        public int		position_no;
        public string   voice_resource;
    }

}
