/*
 * A data holder that gives a GameObject a mission id and a mission type id.
 */
using UnityEngine;
using MiniJSON;

public class MissionTryItemInfoComponent : MonoBehaviour
{
    public int missionId;
    public int missionTypeId;
}
