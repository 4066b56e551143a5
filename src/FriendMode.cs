/*
 * Six modes numbered 0 to 5 in order, starting with List.
 */
using UnityEngine;

public enum FriendMode
{
	List = 0,
	Apply,
	Reservation,
	Search,
   	StageSelect,
    QuestClear,
}
