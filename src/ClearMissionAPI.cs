/// <summary>
/// Reports a mission clear for the configured user by sending the mission ID and type to the
/// mission API path. On success it updates user status from the response through
/// MC_User.SetU_Status. It then stores the returned MISSION_ID and IS_CLEAR as integers on
/// MC_GameMaster, parsed via ToString, so a missing key or non-integer value throws before the
/// callback. The callback gets true only if the request unit reached DONE; an error sets ERROR and
/// skips the callback.
/// </summary>
public class ClearMissionAPI : MC_ApiBase
{
	private int nUserId;

	private string sUuid = string.Empty;

	public ClearMissionAPI(int nMissionId, int nMissionType, MC_ApiBase.OnSuccess onSuccess)
	{
		this.nUserId = int.Parse(Singleton<MC_Config>.getInstance.sUserId);
		this.sUuid = Singleton<MC_Config>.getInstance.sUuId;
		this.onConnected = onSuccess;
		this.sTransactionId = Singleton<MC_ApiMng>.getInstance.createTransactionID(this.nUserId, this.sUuid);
		this.wwwUnit.addParam("USER_ID", this.nUserId);
		this.wwwUnit.addParam("UUID", this.sUuid);
		this.wwwUnit.addParam("TRANSACTIONID", this.sTransactionId);
		this.wwwUnit.addParam("MISSION_ID", nMissionId);
		this.wwwUnit.addParam("MISSION_TYPE", nMissionType);
		this.wwwUnit.sUrl = Singleton<MC_Config>.getInstance.sApiUrl + "/mission" + this.phpName;
	}

	public override void onCompleted(UnityEngine.WWW www)
	{
		if (base.isError(www, true))
		{
			this.eApiState = MC_ApiMng.E_API_STATE.ERROR;
			return;
		}
		MC_User.SetU_Status(this.dicJson);
		Singleton<MC_GameMaster>.getInstance.nMissionMissionId = int.Parse(this.dicJson["MISSION_ID"].ToString());
		Singleton<MC_GameMaster>.getInstance.nMissionMissionIsClear = int.Parse(this.dicJson["IS_CLEAR"].ToString());
		if (this.wwwUnit.state == Net_wwwMng.E_WWW_STATE.DONE)
		{
			this.onConnected(true);
		}
		else
		{
			this.onConnected(false);
		}
		this.eApiState = MC_ApiMng.E_API_STATE.COMPLETE;
	}
}
