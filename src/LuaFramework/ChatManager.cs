/*
 * Stores chat messages per room for display, built from server hashtables. The SetNew* methods
 * read each field, using a default when it is missing, and pass the values to AddChat or
 * AddGiftToChat. Those fill a ChatData from GetChatData and append it to its room's list, dropping
 * the oldest message once nMaxMsg is reached. Readers take messages through ViewChat, GetChat,
 * GetNewChatList and GetChatList, where bNew marks messages not yet handed out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LuaFramework;
using System;

/// <summary>
/// One chat entry. The same type carries plain, position, report and gift messages, told apart by
/// nChatType, bSuperLink and param1.
/// </summary>
public class ChatData
{
	public long nRoom;//房间
	public byte nChatType;//聊天类型
	public long nChatID;//服务器ID
	public long nUserID;//玩家ID
	public string strName;//玩家名
	public string strMsg;//消息
	public int nHeadID;//玩家头像ID
	public long nTargetID;//接收者ID 
	public byte nGiftType;
	public long nItemID;
	public long nItemCount;
	public long nCreateTime=0;

    /// <summary>
    /// Set from gamemager.IsMe, by user ID for chats and by sender name for gifts.
    /// </summary>
    public bool bMe = false;
    public bool bSuperLink = false;//超级连接

    /// <summary>
    /// For super-link messages, param1 is 1 for a map position (param2 server, param3 x, param4 y)
    /// or 2 for a report (param2 report id). Plain chats leave all five at 0.
    /// </summary>
    public int param1 = 0;
    public int param2 = 0;
    public int param3 = 0;
    public int param4 = 0;
    public int param5 = 0;

    /// <summary>
    /// Stays true until GetChat, GetNewChatList or GetChatList hands the message out.
    /// </summary>
    public bool bNew = true;
}

namespace LuaFramework
{
	public class ChatManager : Base
	{
		/// <summary>
		/// Messages per room key, oldest first.
		/// </summary>
		protected Dictionary<long, List<ChatData>> MsgCache = new Dictionary<long, List<ChatData>>();
        /// <summary>
        /// Objects that GetChatData reuses before it constructs new ones.
        /// </summary>
        protected Queue<ChatData> MsgCacheBack = new Queue<ChatData>();
        /// <summary>
        /// A single result buffer returned by GetNewChatList and GetChatList. Each call clears it,
        /// so a caller holding an earlier result sees that result change.
        /// </summary>
        private List<ChatData> ShowChatList = new List<ChatData>();
		/// <summary>
		/// Per-room cap. With 60 messages stored, adding one first removes index 0, so a list stays
		/// at 60.
		/// </summary>
		public int nMaxMsg=60;
		/// <summary>
		/// Counts the new messages ViewChat has already returned. It is shared across all rooms and
		/// cleared by ReSetViewIndex.
		/// </summary>
		private int nViewIndex=0;
		public ChatManager()
		{
		}

        /// <summary>
        /// Plain chat defaults to chat type 1, room 2, and empty name and text; the room comes from
        /// msg_type. Convert.ToInt16 throws OverflowException for an icon outside the short range.
        /// </summary>
        public void SetNewMsgHash(Hashtable hash)
        {
            byte chat_type = 1;
            if (hash.ContainsKey("chat_type"))
            {
                chat_type = Convert.ToByte(hash["chat_type"]);
            }
            long user_id = 0;
            if (hash.ContainsKey("user_id"))
            {
                user_id = Convert.ToInt64(hash["user_id"]);
            }
            short icon = 0;
            if (hash.ContainsKey("icon"))
            {
                icon = Convert.ToInt16(hash["icon"]);
            }
            string name = string.Empty;
            if (hash.ContainsKey("name"))
            {
                name = hash["name"].ToString();
            }
            string msg = string.Empty;
            if (hash.ContainsKey("msg"))
            {
                msg = hash["msg"].ToString();
            }
            long room = 2;
            if (hash.ContainsKey("msg_type"))
            {
                room = Convert.ToInt64(hash["msg_type"]);
            }
            long time = 0;
            if (hash.ContainsKey("time"))
            {
                time = Convert.ToInt64(hash["time"]);
            }
            long target_id = 0;
            if (hash.ContainsKey("target_id"))
            {
                target_id = Convert.ToInt64(hash["target_id"]);
            }
            this.AddChat(0, 0, user_id, icon, name, msg, room, chat_type, false, 0, 0, 0, 0, 0, time, target_id);
        }

        public void SetNewPositionMsgHash(Hashtable hash)
        {
            byte chat_type = 1;
            if (hash.ContainsKey("chat_type"))
            {
                chat_type = Convert.ToByte(hash["chat_type"]);
            }
            long user_id = 0;
            if (hash.ContainsKey("user_id"))
            {
                user_id = Convert.ToInt64(hash["user_id"]);
            }
            short icon = 0;
            if (hash.ContainsKey("sender_icon"))
            {
                icon = Convert.ToInt16(hash["sender_icon"]);
            }
            string name = string.Empty;
            if (hash.ContainsKey("sender_name"))
            {
                name = hash["sender_name"].ToString();
            }
            Int16 id = 0;
            Int16 x = 0;
            Int16 y = 0;
            if (hash.ContainsKey("server_id"))
            {
                id = Convert.ToInt16(hash["server_id"]);
            }
            if (hash.ContainsKey("x"))
            {
                x = Convert.ToInt16(hash["x"]);
            }
            if (hash.ContainsKey("y"))
            {
                y = Convert.ToInt16(hash["y"]);
            }
            // Builds the link text from server and coordinates; for example, server 5 at (120,
            // 340) gives "#5X:120Y:340". The same values also go into param2 to param4.
            string msg = "#" + id + "X:" + x + "Y:" + y;
            // Position and report links default to room 1, unlike plain chat's room 2.
            long room = 1;
            if (hash.ContainsKey("msg_type"))
            {
                room = Convert.ToInt64(hash["msg_type"]);
            }
            long time = 0;
            if (hash.ContainsKey("time"))
            {
                time = Convert.ToInt64(hash["time"]);
            }
            long target_id = 0;
            if (hash.ContainsKey("target_id"))
            {
                target_id = Convert.ToInt64(hash["target_id"]);
            }
            this.AddChat(0, 0, user_id, icon, name, msg, room, chat_type, true, 1, id, x, y, 0, time, target_id);
        }

        public void SetNewMailMsgHash(Hashtable hash)
        {
            byte chat_type = 1;
            if (hash.ContainsKey("chat_type"))
            {
                chat_type = Convert.ToByte(hash["chat_type"]);
            }
            long user_id = 0;
            if (hash.ContainsKey("user_id"))
            {
                user_id = Convert.ToInt64(hash["user_id"]);
            }
            short icon = 0;
            if (hash.ContainsKey("sender_icon"))
            {
                icon = Convert.ToInt16(hash["sender_icon"]);
            }
            string name = string.Empty;
            if (hash.ContainsKey("sender_name"))
            {
                name = hash["sender_name"].ToString();
            }
            // A report without an id is dropped without being stored.
            string msg = "report";
            Int32 id = 0;
            if (hash.ContainsKey("id"))
            {
                id = Convert.ToInt32(hash["id"]);
            }
            else
            {
                return;
            }
            long room = 1;
            if (hash.ContainsKey("msg_type"))
            {
                room = Convert.ToInt64(hash["msg_type"]);
            }
            long time = 0;
            if (hash.ContainsKey("time"))
            {
                time = Convert.ToInt64(hash["time"]);
            }
            long target_id = 0;
            if (hash.ContainsKey("target_id"))
            {
                target_id = Convert.ToInt64(hash["target_id"]);
            }
            this.AddChat(0, 0, user_id, icon, name, msg, room, chat_type, true, 2, id, 0, 0, 0, time, target_id);
        }


        /// <summary>
        /// Each value of the hash is cast to a Hashtable describing one gift, and the outer keys
        /// are not read. Missing inner keys convert to 0 or an empty string.
        /// </summary>
        public void SetNewGiftHash(Hashtable hash)
		{
            foreach (DictionaryEntry item in hash)
            {
                Hashtable new_hash = (Hashtable)item.Value;
                this.AddGiftToChat(Convert.ToInt64(new_hash["user_id"]), Convert.ToInt32(new_hash["sender_icon"]), Convert.ToString(new_hash["sender_name"]), Convert.ToString(new_hash["gift_msg"]), Convert.ToInt64(new_hash["gift_id"]), 
                    Convert.ToByte(new_hash["gift_type"]), Convert.ToInt64(new_hash["gift_item_id"]), Convert.ToInt64(new_hash["gift_count"]), Convert.ToInt64(new_hash["create_time"]));
			}
		}

        /// <summary>
        /// Reuses a queued ChatData when one is available. A reused object keeps old values in any
        /// field the caller does not set, such as nTargetID or the params for gifts.
        /// </summary>
        private ChatData GetChatData()
        {
            if (MsgCacheBack.Count > 0)
            {
                return MsgCacheBack.Dequeue();
            }
            else
            {
                return new ChatData();
            }
        }

		/// <summary>
		/// Gifts always go to room 2 with chat type 2, and the gift id is stored as nChatID.
		/// </summary>
		public void AddGiftToChat(long nUserID,int nHeadID,string strName,string strMsg,long nGiftID,byte nType,long nItemID,long nCount,long nTime)
		{
            ChatData info = GetChatData();
            info.nChatType = 2;
            info.nChatID = nGiftID;
            info.nRoom = 2;
            info.nUserID = nUserID;
            info.nHeadID = nHeadID;
            info.strName = strName;
            info.nGiftType = nType;
            info.nItemID = nItemID;
            info.nItemCount = nCount;
            info.strMsg = strMsg;
            info.nCreateTime = nTime;
            info.bNew = true;
            info.bMe = gamemager.IsMe(info.strName);

			// Trims before appending, so the room never exceeds nMaxMsg. A room seen for the first
			// time starts with this single message.
			if(MsgCache.ContainsKey(info.nRoom))
			{
				if(MsgCache[info.nRoom].Count>=nMaxMsg)
				{
					MsgCache[info.nRoom].RemoveAt(0);
				}
				MsgCache[info.nRoom].Add(info);
			}
			else 
			{
				List<ChatData> newChatList = new List<ChatData>();
				newChatList.Add(info);
				MsgCache.Add(info.nRoom,newChatList);
			}
		}

		/// <summary>
		/// The room key stored and used for MsgCache is nType.
		/// </summary>
		public void AddChat(int nRoom,int nChatID,long nOwn,int nHeadID,string strName,string strMsg,long nType,byte ChatType,bool superLink,int param1,int param2,int param3,int param4,int param5,long createTime,long targetId)
		{
			ChatData info = GetChatData() ;
			info.param1=param1;
			info.param2=param2;
			info.param3=param3;
			info.param4=param4;
			info.param5=param5;
			info.nChatType = ChatType;
			info.nChatID = nChatID;
			info.nRoom = nType;
			info.nUserID = nOwn;
			info.nHeadID = nHeadID;
			info.strMsg = strMsg;
			info.strName = strName;
			info.nTargetID = targetId;
			info.nCreateTime = createTime;
            info.bNew = true;
            info.bSuperLink = superLink;
            info.bMe = gamemager.IsMe(info.nUserID);

			// Same trim-then-append rule as gifts: one removal per add keeps each room at nMaxMsg
			// or fewer.
			if(MsgCache.ContainsKey(info.nRoom))
			{
				if(MsgCache[info.nRoom].Count>=nMaxMsg)
				{
					MsgCache[info.nRoom].RemoveAt(0);
				}
				MsgCache[info.nRoom].Add(info);
			}
			else 
			{
				List<ChatData> newChatList = new List<ChatData>();
				newChatList.Add(info);
				MsgCache.Add(info.nRoom,newChatList);
			}
		}

		/// <summary>
		/// Restarts ViewChat from the first new message in any room.
		/// </summary>
		public void ReSetViewIndex()
		{
			nViewIndex = 0;
		}

		/// <summary>
		/// Returns the next new message past those already viewed, without clearing bNew. For
		/// example, with three new messages and nViewIndex 0, the first call returns the first
		/// message and sets nViewIndex to 1, and the next call returns the second. It returns null
		/// when none remain.
		/// </summary>
		public ChatData ViewChat(int nRoom)
		{
			if(MsgCache.ContainsKey(nRoom))
			{
				int nNow=0;
				List<ChatData> RoomList=MsgCache[nRoom];
				for(int i=0;i<RoomList.Count;i++)
				{
					if(RoomList[i].bNew)
					{
						nNow++;
						if(nNow>nViewIndex)
						{
							nViewIndex++;
							return RoomList[i];
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the oldest new message and marks it seen, so repeated calls walk forward through
		/// the room.
		/// </summary>
		public ChatData GetChat(int nRoom)
		{
			if(MsgCache.ContainsKey(nRoom))
			{
				List<ChatData> RoomList=MsgCache[nRoom];
				for(int i=0;i<RoomList.Count;i++)
				{
					if(RoomList[i].bNew)
					{
						RoomList[i].bNew=false;
						return RoomList[i];
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Collects every new message and marks each one seen. In room 0 (private chat), only
		/// messages from user_id, or sent by the local player to user_id, are returned, yet the
		/// filtered-out ones are still marked seen.
		/// </summary>
		public List<ChatData> GetNewChatList(int nRoom,long user_id)
		{
            ShowChatList.Clear();
            if (MsgCache.ContainsKey(nRoom))
			{
				List<ChatData> RoomList=MsgCache[nRoom];
				for(int i=0;i<RoomList.Count;i++)
				{
					if(RoomList[i].bNew)
					{
						RoomList[i].bNew=false;
                        if(nRoom == 0)//private chat
                        {
                            if (RoomList[i].nUserID == user_id || (gamemager.IsMe(RoomList[i].nUserID) && RoomList[i].nTargetID == user_id) )
                            {
                                ShowChatList.Add(RoomList[i]);
                            }
                        }
                        else
                        {
                            ShowChatList.Add(RoomList[i]);
                        }
					}
				}
			}
            return ShowChatList;
		}

        /// <summary>
        /// Returns the last nNum messages, or all of them if there are fewer; for example, 60
        /// stored with nNum 20 scans indices 40 to 59. Every scanned message is marked seen, and
        /// room 0 uses the same filter as GetNewChatList.
        /// </summary>
        public List<ChatData> GetChatList(int nRoom, int nNum, long user_id)
        {
            ShowChatList.Clear();
            if (MsgCache.ContainsKey(nRoom))
            {
                List<ChatData> RoomList = MsgCache[nRoom];
                if (RoomList.Count < nNum)
                {
                    for (int i = 0; i < RoomList.Count; i++)
                    {
                        RoomList[i].bNew = false;
                        if (nRoom == 0)//private chat
                        {
                            if (RoomList[i].nUserID == user_id || (gamemager.IsMe(RoomList[i].nUserID) && RoomList[i].nTargetID == user_id))
                            {
                                ShowChatList.Add(RoomList[i]);
                            }
                        }
                        else
                        {
                            ShowChatList.Add(RoomList[i]);
                        }
                    }
                }
                else
                {
                    for (int i = RoomList.Count - nNum; i < RoomList.Count; i++)
                    {
                        RoomList[i].bNew = false;
                        if (nRoom == 0)//private chat
                        {
                            if (RoomList[i].nUserID == user_id || (gamemager.IsMe(RoomList[i].nUserID) && RoomList[i].nTargetID == user_id))
                            {
                                ShowChatList.Add(RoomList[i]);
                            }
                        }
                        else
                        {
                            ShowChatList.Add(RoomList[i]);
                        }
                    }
                }
            }
            return ShowChatList;
        }

    }
}
