/*
 * Serializable holder for a list of integers, kept in mapRooms.
 */
using System.Collections.Generic;

[System.Serializable]
public class RoomsInMap {
    public List<int> mapRooms = new List<int>();
}
