/*
 * Checks a platoon against a stage before it sorties and builds status text for stage selection.
 * After a platoon-wide cost cap, the leader team (AppUtil.SearchTeam with 1) is checked for a full
 * crew, a usable tank state, forbidden characters and allowed tank models. The first team with
 * Flag set gets the same checks when rule_type is 1 or no stage is given. One CheckPlatoon
 * overload collects localized messages and shows them in a dialog; the other returns false at the
 * first broken rule. GetAreaStatus and GetStageStatus derive progress states from play, clear and
 * mission counts.
 */
using LantaTec;

public class StageSelectUtil
{
	/// <summary>
	/// Each broken rule appends one localized line from CreateText and raises errorCount; no dialog
	/// opens when every rule passes. A null _dialog is replaced by a new OK dialog parented to the
	/// front camera's Panel child. Returns true only when errorCount stays 0.
	/// </summary>
	public static bool CheckPlatoon(PlatoonData _platoon, StageData _stage, AppDialog _dialog)
	{
		string message = string.Empty;
		int errorCount = 0;
		DrariLia.SceneBase sceneBase = DrariLia.SceneBase.Instance;
		UnityEngine.Camera camera = sceneBase.FrontCamera();
		PlatoonData platoonData = _platoon;
		// A cost_limit of 0 or less means no cap. For example, a limit of 100 with a platoon cost
		// of 120 adds one error.
		if (_stage.cost_limit > 0 && platoonData.Cost > _stage.cost_limit)
		{
			message += StageSelectUtil.CreateText(40408, _stage.cost_limit.ToString());
			errorCount++;
		}
		TeamData leader = AppUtil.SearchTeam(platoonData, 1);
		string leaderName = DrariLia.TextData.GetText("Quest", 40350);
		// An incomplete leader gets only the crew message; damage state is judged only for
		// complete teams.
		if (StageSelectUtil.IsTeamComplete(leader))
		{
			switch (StageSelectUtil.GetPanzerStatus(leader.panzer.data))
			{
			case PanzerStatus.eSerious:
				message += StageSelectUtil.CreateText(40412, leaderName);
				errorCount++;
				break;
			case PanzerStatus.eRepair:
				message += StageSelectUtil.CreateText(40411, leaderName);
				errorCount++;
				break;
			case PanzerStatus.eRepairComplete:
				message += StageSelectUtil.CreateText(40413, leaderName);
				errorCount++;
				break;
			}
		}
		else
		{
			message += StageSelectUtil.CreateText(40414, leaderName);
			errorCount++;
		}
		// Boarding and model checks run even for an incomplete team. A team without a tank passes
		// the model check, because CheckPanzerAvailable accepts a null tank.
		if (StageSelectUtil.CheckBoarding(leader, _stage))
		{
			message += StageSelectUtil.CreateText(40410, leaderName);
			errorCount++;
		}
		if (!StageSelectUtil.CheckPanzerAvailable(leader.panzer.data, _stage))
		{
			message += StageSelectUtil.CreateText(40409, leaderName);
			errorCount++;
		}
		// Flag rules apply only to rule_type 1 stages, or when no stage is given.
		if (_stage == null || _stage.rule_type == 1)
		{
			string flagName = DrariLia.TextData.GetText("Quest", 40351);
			TeamData flagTeam = null;
			foreach (TeamData team in platoonData.teamArray)
			{
				if (team.Flag)
				{
					flagTeam = team;
					break;
				}
			}
			// A missing flag team adds this fixed message and then also fails IsTeamComplete
			// below. It therefore counts as two errors, and the multi-error dialog is used.
			if (flagTeam == null)
			{
				message = message + flagName + "が設定されていません" + '\n';
				errorCount++;
			}
			if (StageSelectUtil.IsTeamComplete(flagTeam))
			{
				switch (StageSelectUtil.GetPanzerStatus(flagTeam.panzer.data))
				{
				case PanzerStatus.eSerious:
					message += StageSelectUtil.CreateText(40412, flagName);
					errorCount++;
					break;
				case PanzerStatus.eRepair:
					message += StageSelectUtil.CreateText(40411, flagName);
					errorCount++;
					break;
				case PanzerStatus.eRepairComplete:
					message += StageSelectUtil.CreateText(40413, flagName);
					errorCount++;
					break;
				}
			}
			else
			{
				message += StageSelectUtil.CreateText(40414, flagName);
				errorCount++;
			}
			if (flagTeam != null && StageSelectUtil.CheckBoarding(flagTeam, _stage))
			{
				message += StageSelectUtil.CreateText(40410, flagName);
				errorCount++;
			}
			if (flagTeam != null && !StageSelectUtil.CheckPanzerAvailable(flagTeam.panzer.data, _stage))
			{
				message += StageSelectUtil.CreateText(40409, flagName);
				errorCount++;
			}
		}
		// Every appended line ends with a newline, so trailing ones are trimmed before display.
		message = message.TrimEnd(new char[]
		{
			'\n'
		});
		// With one error the message is the dialog body. With several, a generic heading (Quest
		// 40416) comes first and the list follows it.
		if (errorCount == 1)
		{
			if (_dialog == null)
			{
				_dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", (camera != null) ? camera.transform.Find("Panel") : null);
			}
			_dialog.SetData(message, DrariLia.TextData.GetText("Quest", 40415), null);
			_dialog.SetButtonText(DrariLia.TextData.GetText("System", 10100), null);
			_dialog.Open();
		}
		else if (errorCount > 1)
		{
			if (_dialog == null)
			{
				_dialog = AppDialog.CreateDialog(AppDialog.EDialogSize.eL, AppDialog.EDialogType.eOk, "DialogWindowYesNo", (camera != null) ? camera.transform.Find("Panel") : null);
			}
			_dialog.SetData(DrariLia.TextData.GetText("Quest", 40416), message, DrariLia.TextData.GetText("Quest", 40415), null);
			_dialog.SetButtonText(DrariLia.TextData.GetText("System", 10100), null);
			_dialog.Open();
		}
		return errorCount == 0;
	}

	/// <summary>
	/// Silent variant that returns false at the first broken rule. With _pveCheck false, only the
	/// cost cap, crew completeness and presence of a flag team are checked. Damage state, forbidden
	/// characters and tank models are then skipped.
	/// </summary>
	public static bool CheckPlatoon(PlatoonData _platoon, bool _pveCheck, StageData _stage, int _cost_limit)
	{
		PlatoonData platoonData = _platoon;
		if (_cost_limit > 0)
		{
			if (platoonData.Cost > _cost_limit)
			{
				return false;
			}
		}
		TeamData leader = AppUtil.SearchTeam(platoonData, 1);
		if (StageSelectUtil.IsTeamComplete(leader))
		{
			if (_pveCheck)
			{
				if (!StageSelectUtil.CheckPanzerStatus(leader.panzer.data))
				{
					return false;
				}
				if (StageSelectUtil.CheckBoarding(leader, _stage))
				{
					return false;
				}
				if (!StageSelectUtil.CheckPanzerAvailable(leader.panzer.data, _stage))
				{
					return false;
				}
				if (!StageSelectUtil.CheckPanzerAvailable(leader.panzer.data, _stage))
				{
					return false;
				}
			}
		}
		else
		{
			return false;
		}
		// As in the dialog variant, the flag team matters only on rule_type 1 stages or when no
		// stage is given.
		if (_stage == null || _stage.rule_type == 1)
		{
			TeamData flagTeam = null;
			foreach (TeamData team in platoonData.teamArray)
			{
				if (team.Flag)
				{
					flagTeam = team;
					break;
				}
			}
			if (flagTeam == null)
			{
				return false;
			}
			if (StageSelectUtil.IsTeamComplete(flagTeam))
			{
				if (_pveCheck)
				{
					if (!StageSelectUtil.CheckPanzerStatus(flagTeam.panzer.data))
					{
						return false;
					}
					if (StageSelectUtil.CheckBoarding(flagTeam, _stage))
					{
						return false;
					}
					if (!StageSelectUtil.CheckPanzerAvailable(flagTeam.panzer.data, _stage))
					{
						return false;
					}
					if (!StageSelectUtil.CheckPanzerAvailable(flagTeam.panzer.data, _stage))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
		return true;
	}

	/// <summary>
	/// Looks up Quest text _id, substitutes _replace with CMNUtil.StrFormat, and appends a newline
	/// so results can be joined line by line.
	/// </summary>
	public static string CreateText(int _id, string _replace)
	{
		return CMNUtil.StrFormat(DrariLia.TextData.GetText("Quest", _id), new string[]
		{
			_replace
		}) + '\n';
	}

	/// <summary>
	/// A null tank counts as normal. Outside the warehouse, HP of 0 or less is serious and full HP
	/// is normal; otherwise the ratio decides. For example, 40 of 100 (0.4) gives eSlight, 20 of
	/// 100 gives eHalf, and 60 of 100 falls through to eNormal.
	/// </summary>
	public static PanzerStatus GetPanzerStatus(PanzerData _data)
	{
		if (_data == null)
		{
			return PanzerStatus.eNormal;
		}
		// In the warehouse, remaining repair time means the tank is under repair; otherwise its
		// repair is finished.
		if (_data.in_warehouse)
		{
			if (_data.RepairTime > 0)
			{
				return PanzerStatus.eRepair;
			}
			// Querying the status therefore writes to the tank: hp_current is set to MaxHp once
			// the repair time has run out.
			_data.hp_current = _data.MaxHp;
			return PanzerStatus.eRepairComplete;
		}
		else
		{
			if (_data.Hp <= 0)
			{
				return PanzerStatus.eSerious;
			}
			if (_data.Hp == _data.MaxHp)
			{
				return PanzerStatus.eNormal;
			}
			float ratio = (float)_data.Hp / (float)_data.MaxHp;
			if (0.3f <= ratio && ratio < 0.5f)
			{
				return PanzerStatus.eSlight;
			}
			if (ratio < 0.3f)
			{
				return PanzerStatus.eHalf;
			}
			return PanzerStatus.eNormal;
		}
	}

	/// <summary>
	/// Counts the stages per StageStatus value, used as an index that must lie in 0..3. counts[0],
	/// counts[2] and counts[3] are read as new, cleared and completed stages. Any new stage makes
	/// the area new. If all stages are completed, the result is eComplete. All cleared, or a mix of
	/// cleared and completed, gives eClear; for example, 3 completed plus 1 cleared gives eClear.
	/// An area with no stages also yields eClear, because 0 equals stageCount.
	/// </summary>
	public static AreaStatus GetAreaStatus(AreaData _data)
	{
		int[] counts = new int[4];
		int stageCount = _data.stageArray.Length;
		for (int i = 0; i < stageCount; i++)
		{
			counts[(int)StageSelectUtil.GetStageStatus(_data.stageArray[i])]++;
		}
		if (counts[0] > 0)
		{
			return AreaStatus.eNew;
		}
		if (counts[2] == stageCount)
		{
			return AreaStatus.eClear;
		}
		if (counts[3] == stageCount)
		{
			return AreaStatus.eComplete;
		}
		if (counts[2] + counts[3] == stageCount)
		{
			return AreaStatus.eClear;
		}
		return AreaStatus.eOther;
	}

	/// <summary>
	/// A never-played stage is new whatever its clears. With missions (mission_no_max &gt; 0),
	/// completion needs all of them cleared; with none, one clear is enough. Otherwise one clear
	/// means cleared; for example, 2 of 3 missions with a clear gives eClear. Played but never
	/// cleared gives eOther.
	/// </summary>
	public static StageStatus GetStageStatus(StageData _data)
	{
		if (_data.play_count <= 0)
		{
			return StageStatus.eNew;
		}
		if (_data.mission_no_clear >= _data.mission_no_max && _data.mission_no_max > 0)
		{
			return StageStatus.eComplete;
		}
		if (_data.mission_no_max == 0 && _data.clear_count >= 1)
		{
			return StageStatus.eComplete;
		}
		if (_data.clear_count >= 1)
		{
			return StageStatus.eClear;
		}
		return StageStatus.eOther;
	}

	/// <summary>
	/// Per-team form of the silent check: crew completeness is always tested, the remaining rules
	/// only with _pveCheck.
	/// </summary>
	public static bool CheckTeam(TeamData _team, bool _pveCheck, StageData _stage)
	{
		if (!StageSelectUtil.IsTeamComplete(_team))
		{
			return false;
		}
		if (_pveCheck)
		{
			PanzerStatus status = StageSelectUtil.GetPanzerStatus(_team.panzer.data);
			if (!StageSelectUtil.CheckPanzerStatus(status))
			{
				return false;
			}
			if (StageSelectUtil.CheckBoarding(_team, _stage))
			{
				return false;
			}
			if (!StageSelectUtil.CheckPanzerAvailable(_team.panzer.data, _stage))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Normal, slight and half damage may sortie. Serious damage, repair in progress, repair
	/// complete and any other value may not.
	/// </summary>
	public static bool CheckPanzerStatus(PanzerStatus _status)
	{
		switch (_status)
		{
		case PanzerStatus.eNormal:
		case PanzerStatus.eSlight:
		case PanzerStatus.eHalf:
			return true;
		case PanzerStatus.eSerious:
		case PanzerStatus.eRepair:
		case PanzerStatus.eRepairComplete:
			return false;
		default:
			return false;
		}
	}

	public static bool CheckPanzerStatus(PanzerData _data)
	{
		PanzerStatus status = StageSelectUtil.GetPanzerStatus(_data);
		return StageSelectUtil.CheckPanzerStatus(status);
	}

	/// <summary>
	/// True as soon as any team carries a character the stage forbids.
	/// </summary>
	public static bool CheckBoarding(PlatoonData _platoon, StageData _stage)
	{
		foreach (TeamData teamData in _platoon.teamArray)
		{
			if (StageSelectUtil.CheckBoarding(teamData, _stage))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True if the character sits in any team. A null platoon gives false, and null teams and empty
	/// seats are skipped.
	/// </summary>
	public static bool CheckBoarding(PlatoonData _platoon, int _charaId)
	{
		if (_platoon == null)
		{
			return false;
		}
		foreach (TeamData teamData in _platoon.teamArray)
		{
			if (teamData != null)
			{
				foreach (TeamCharaData teamCharaData in teamData.charaArray)
				{
					if (teamCharaData != null && teamCharaData.data != null)
					{
						if (teamCharaData.data.character_id == _charaId)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True means a forbidden character is on board, so callers treat true as failure. No stage or
	/// no forbidden list allows everyone. Seats without a character are skipped.
	/// </summary>
	public static bool CheckBoarding(TeamData _team, StageData _stage)
	{
		if (_stage == null || _stage.forbidden_chara == null)
		{
			return false;
		}
		foreach (TeamCharaData teamCharaData in _team.charaArray)
		{
			if (teamCharaData.data != null)
			{
				foreach (ForbiddenCharaData forbiddenCharaData in _stage.forbidden_chara)
				{
					if (teamCharaData.data.character_id == forbiddenCharaData.character_id)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// limit_tank is a whitelist of model ids. With no list or no stage, every team passes;
	/// otherwise each team's tank is checked.
	/// </summary>
	public static bool CheckPanzerAvailable(PlatoonData _platoon, StageData _stage)
	{
		if (_platoon == null || _stage == null || _stage.limit_tank == null)
		{
			return true;
		}
		foreach (TeamData teamData in _platoon.teamArray)
		{
			if (!StageSelectUtil.CheckPanzerAvailable(teamData.panzer.data, _stage))
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A null tank also passes. Otherwise the tank's model_id must appear in limit_tank.
	/// </summary>
	public static bool CheckPanzerAvailable(PanzerData _panzer, StageData _stage)
	{
		if (_panzer == null || _stage == null || _stage.limit_tank == null)
		{
			return true;
		}
		AvailablePanzerData availablePanzerData = System.Array.Find<AvailablePanzerData>(_stage.limit_tank, (AvailablePanzerData x) => x.model_id == _panzer.model_id);
		return availablePanzerData != null;
	}

	/// <summary>
	/// Builds the reason text for a platoon. The cost overrun is always tested; forbidden
	/// characters and disallowed tank models are tested only with _pveCheck. Each reason appears
	/// once however many teams trigger it, and the loop stops once both are found. Returns an empty
	/// string for null inputs or when nothing fails.
	/// </summary>
	public static string GetPlatoonSelectConditionText(PlatoonData _platoon, bool _pveCheck, StageData _stage, int _cost_limit)
	{
		string text = string.Empty;
		if (_platoon == null || _stage == null)
		{
			return text;
		}
		string boardingText = DrariLia.TextData.GetText("Quest", 40403) + '\n';
		string panzerText = DrariLia.TextData.GetText("Quest", 40404) + '\n';
		string costText = DrariLia.TextData.GetText("Quest", 40405) + '\n';
		if (_cost_limit > 0 && _cost_limit < _platoon.Cost)
		{
			text += CMNUtil.StrFormat(costText, new string[]
			{
				_cost_limit.ToString()
			});
		}
		bool boarding = false;
		bool unavailable = false;
		if (_pveCheck)
		{
			foreach (TeamData teamData in _platoon.teamArray)
			{
				if (!boarding)
				{
					boarding = StageSelectUtil.CheckBoarding(teamData, _stage);
				}
				if (!unavailable)
				{
					unavailable = !StageSelectUtil.CheckPanzerAvailable(teamData.panzer.data, _stage);
				}
				if (boarding && unavailable)
				{
					break;
				}
			}
		}
		if (boarding)
		{
			text += boardingText;
		}
		if (unavailable)
		{
			text += panzerText;
		}
		return text.TrimEnd(new char[]
		{
			'\n'
		});
	}

	/// <summary>
	/// Like GetPlatoonSelectConditionText, but it also reports leader and flag-team damage states
	/// and always checks boarding and models. It does not report incomplete crews. The damage texts
	/// receive the team label as a format argument.
	/// </summary>
	public static string GetStageCheckConditionText(PlatoonData _platoon, StageData _stage)
	{
		string text = string.Empty;
		string repairText = DrariLia.TextData.GetText("Quest", 40400) + '\n';
		string seriousText = DrariLia.TextData.GetText("Quest", 40401) + '\n';
		string repairCompleteText = DrariLia.TextData.GetText("Quest", 40402) + '\n';
		string boardingText = DrariLia.TextData.GetText("Quest", 40403) + '\n';
		string panzerText = DrariLia.TextData.GetText("Quest", 40404) + '\n';
		string costText = DrariLia.TextData.GetText("Quest", 40405) + '\n';
		if (_stage.cost_limit > 0 && _stage.cost_limit < _platoon.Cost)
		{
			text += CMNUtil.StrFormat(costText, new string[]
			{
				_stage.cost_limit.ToString()
			});
		}
		TeamData leader = AppUtil.SearchTeam(_platoon, 1);
		PanzerStatus panzerStatus = StageSelectUtil.GetPanzerStatus(leader.panzer.data);
		string leaderName = DrariLia.TextData.GetText("Quest", 40350);
		switch (panzerStatus)
		{
		case PanzerStatus.eSerious:
			text += CMNUtil.StrFormat(seriousText, new string[]
			{
				leaderName
			});
			break;
		case PanzerStatus.eRepair:
			text += CMNUtil.StrFormat(repairText, new string[]
			{
				leaderName
			});
			break;
		case PanzerStatus.eRepairComplete:
			text += CMNUtil.StrFormat(repairCompleteText, new string[]
			{
				leaderName
			});
			break;
		}
		if (_stage.rule_type == 1)
		{
			string flagName = DrariLia.TextData.GetText("Quest", 40351);
			TeamData flagTeam = null;
			foreach (TeamData team in _platoon.teamArray)
			{
				if (team.Flag)
				{
					flagTeam = team;
					break;
				}
			}
			// The flag team is guarded against being absent or having no tank entry before its
			// status is read.
			if (flagTeam != null && flagTeam.panzer != null)
			{
				PanzerStatus flagStatus = StageSelectUtil.GetPanzerStatus(flagTeam.panzer.data);
				switch (flagStatus)
				{
				case PanzerStatus.eSerious:
					text += CMNUtil.StrFormat(seriousText, new string[]
					{
						flagName
					});
					break;
				case PanzerStatus.eRepair:
					text += CMNUtil.StrFormat(repairText, new string[]
					{
						flagName
					});
					break;
				case PanzerStatus.eRepairComplete:
					text += CMNUtil.StrFormat(repairCompleteText, new string[]
					{
						flagName
					});
					break;
				}
			}
		}
		bool boarding = false;
		bool unavailable = false;
		foreach (TeamData team in _platoon.teamArray)
		{
			if (!boarding)
			{
				boarding = StageSelectUtil.CheckBoarding(team, _stage);
			}
			if (!unavailable)
			{
				unavailable = !StageSelectUtil.CheckPanzerAvailable(team.panzer.data, _stage);
			}
			if (boarding && unavailable)
			{
				break;
			}
		}
		if (boarding)
		{
			text += boardingText;
		}
		if (unavailable)
		{
			text += panzerText;
		}
		return text.TrimEnd(new char[]
		{
			'\n'
		});
	}

	/// <summary>
	/// Complete means the team has a tank and every seat marked indispensable holds a character
	/// whose seat_type equals the seat's position_no; optional seats may stay empty. For example,
	/// if driver and gunner are indispensable and only a gunner is assigned, the team is
	/// incomplete.
	/// </summary>
	public static bool IsTeamComplete(TeamData _team)
	{
		if (_team == null)
		{
			return false;
		}
		if (_team.panzer.data == null)
		{
			return false;
		}
		if (_team.charaArray == null)
		{
			return false;
		}
		foreach (SeatData seatData in _team.panzer.data.SeatArray)
		{
			if (seatData.indispensable)
			{
				bool seated = false;
				foreach (TeamCharaData teamCharaData in _team.charaArray)
				{
					if (seatData.position_no == teamCharaData.seat_type && teamCharaData.data != null)
					{
						seated = true;
					}
				}
				if (!seated)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Only leader teams, and on rule_type 1 stages flagged teams, must have full crews; other
	/// teams are not checked.
	/// </summary>
	public static bool IsPlatoonComplete(PlatoonData _platoon, StageData _stage)
	{
		foreach (TeamData teamData in _platoon.teamArray)
		{
			if (teamData.IsLeader && !StageSelectUtil.IsTeamComplete(teamData))
			{
				return false;
			}
			if (_stage.rule_type == 1 && teamData.Flag && !StageSelectUtil.IsTeamComplete(teamData))
			{
				return false;
			}
		}
		return true;
	}
}
