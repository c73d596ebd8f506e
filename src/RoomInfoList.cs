/*
 * Serializable holder for a list of RoomInfo records, kept in _infoList.
 */
using System.Collections.Generic;

[System.Serializable]
public class RoomInfoList {
    public List<RoomInfo> _infoList = new List<RoomInfo>();
}
