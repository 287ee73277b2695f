using UnityEngine;
using System.Collections.Generic;
public class PlayScene_WebRequest : MonoBehaviour
{
	public PlayScene_Controller m_pPlayScene;

	#region 탐험 종료
	public void ExploreExit()
	{
		Dictionary<string, object> request = new Dictionary<string, object>();

		// 사후 지표용 보낼 데이터
		// 획득한 골드
		AnalyticsManager.GetInst().RetentionExploreGetCoin(m_pPlayScene.m_iGetGold.ToString());
		// 탐험 시간
		AnalyticsManager.GetInst().RetentionExploreTime(((int)m_pPlayScene.m_fGameTimer).ToString());
		if (MapManager.GetInst().GetNowSelectMap().m_iId == 1)
		{
			AnalyticsManager.GetInst().FirstExploreEndFactory1();
		}
		else if (MapManager.GetInst().GetNowSelectMap().m_iId == 2)
		{
			AnalyticsManager.GetInst().FirstExploreEndFactory2();
		}
		else if (MapManager.GetInst().GetNowSelectMap().m_iId == 3)
		{
			AnalyticsManager.GetInst().FirstExploreEndFactory3();
		}
		// 캐릭터 사망
		if (m_pPlayScene.m_pChar.m_pCharacterOwn.m_iHp == 0)
		{
			AnalyticsManager.GetInst().RetentionExploreEndDead((MapManager.GetInst().GetNowSelectMap().m_iId).ToString());
		}
		// 캐릭터 생존
		else
		{
			AnalyticsManager.GetInst().RetentionExploreEndLive((MapManager.GetInst().GetNowSelectMap().m_iId).ToString());
		}

		// 캐릭터 서버 번호
		request.Add("characterSrl", m_pPlayScene.m_pChar.m_pCharacterOwn.m_iId);
		// 캐릭터 체력
		request.Add("hp", m_pPlayScene.m_pChar.m_pCharacterOwn.m_iHp);
		// 캐릭터 RP
		request.Add("rp", (int)m_pPlayScene.m_pChar.GetRp());
		// 획득 경험치
		request.Add("exp", m_pPlayScene.m_iGetExp);
		// 광고 획득 가능 여부
		request.Add("isWatchableAd", m_pPlayScene.m_isGetAdBox);
		// 단축 탐험 여부
		request.Add("playType", MapManager.GetInst().selectPlayType);

		// 모든 스테이지를 다 클리어 하면 클리어 시간 저장
		int clearCount = 0;
		foreach (KeyValuePair<int, PlayScene_Controller.Stage> _data in m_pPlayScene.GetStageMap())
		{
			if (_data.Value.m_isClear == true)
			{
				clearCount++;
			}
		}
		if (PlayerManager.GetInst().m_isChallengeExplore == true && m_pPlayScene.m_pChar.GetUnitState() != UnitBase.UnitState.Dead && clearCount == m_pPlayScene.GetStageMap().Count)
		{
			request.Add("challengeTime", (int)m_pPlayScene.m_fGameTimer);
		}

		if (m_pPlayScene.m_iGetRuby != 0)
		{
			if (m_pPlayScene.m_pChar.m_pCharacterOwn.m_iHp != 0)
			{
				AnalyticsManager.GetInst().RetentionRubyGet("ExploreGet", m_pPlayScene.m_iGetRuby);
			}

			// 획득한 루비
			request.Add("pickupRuby", m_pPlayScene.m_iGetRuby);
		}

		if (m_pPlayScene.m_iGetGold != 0)
		{
			int gold = 0;
			if(MapManager.GetInst().selectPlayType == (int)StageManager.StartType.FAST) //숙련도 탐험에서는 생존률 보너스 이벤트 적용 X
				gold = m_pPlayScene.m_iGetGold;
			else
				gold = BonusEventManager.Instance.CalcEventApplyValue(BonusEventType.EXPLORE_GOLD, m_pPlayScene.m_iGetGold);

			if (m_pPlayScene.m_pChar.m_pCharacterOwn.m_iHp != 0)
			{
				AnalyticsManager.GetInst().RetentionGoldGet("ExploreGet", gold);
			}

			// 획득한 골드
			request.Add("pickupGold", gold);
		}

		if (!MapManager.GetInst().GetNowSelectMap().m_isClear)
		{ // 클리어한 적 없으면 클리어 여부를 보낸다.
			request.Add("isClear", m_pPlayScene.GetClear());

			if (m_pPlayScene.GetClear())
			{
				int checkClearMap = int.Parse(GlobalManager.GetInst().GetConstValue("WORKSHOP_UNLOCK_CLEAR_MAP_ID"));

				// 특정 스테이지 클리어 했으면...
				if (MapManager.GetInst().GetNowSelectMap().m_iId == checkClearMap)
				{
					// 작업대 언락 저장
					PlayerPrefs.SetInt("FirstWorkShop", 1);
				}
			}
		}

		if (m_pPlayScene.m_pChar.m_pCharacterOwn.m_iHp != 0)
		{
			// 획득한 캐릭터
			List<object> temp = new List<object>();
			for (int i = 0; i < m_pPlayScene.m_lGetCharacterList.Count; i++)
			{
				Dictionary<string, object> data = new Dictionary<string, object>();

				// 캐릭터 데이터 설정
				CharacterManager.TempCharacterOwn temp_data = m_pPlayScene.m_lGetCharacterList[i].m_pTempCharacterOwn;
				data.Add("name", temp_data.m_pData.m_strName);			// 시민 이름 설정
				data.Add("grade", temp_data.m_pData.m_iGrade);			// 등급
				data.Add("rareType", temp_data.m_pData.m_iRareType);			// 등급
				data.Add("sexType", temp_data.m_pData.m_iSexType);		// 성별
				data.Add("skinColorId", temp_data.m_pData.m_iSkinColorId);// 피부색
				data.Add("hairId", temp_data.m_pData.m_iHairId);		// 헤어
				data.Add("faceId", temp_data.m_pData.m_iFaceId);		// 얼굴 외형
				data.Add("jobId", temp_data.m_pData.m_iJobId);			// 직업 설정
				data.Add("pollutionLevel", temp_data.m_pData.m_iStartPollutionLevel);		// 오염도 수치
				for (int j = 0; j < temp_data.m_lEquipItem.Count; j++)
				{
					if (temp_data.m_lEquipItem[j].tableData.m_iType == (int)ItemManager.ePartType.eSuit)
					{
						data.Add("itemSuitId", temp_data.m_lEquipItem[j].m_iSrl);
					}
					if (temp_data.m_lEquipItem[j].tableData.m_iType == (int)ItemManager.ePartType.eMask)
					{
						data.Add("itemMaskId", temp_data.m_lEquipItem[j].m_iSrl);
					}
				}
				temp.Add(data);
			}
			if (temp.Count != 0)
				request.Add("pickupCharacters", temp);

			// 획득한 아이템
			List<object> tempGainItems = new List<object>();
			foreach (KeyValuePair<int, int> _data in m_pPlayScene.m_dGetItemList)
			{
				Dictionary<string, object> _tempObj = new Dictionary<string, object>();
				_tempObj.Add("itemId", _data.Key);
				_tempObj.Add("cnt", _data.Value);
				tempGainItems.Add(_tempObj);
			}

            if (tempGainItems.Count != 0)
                request.Add("pickupItems", tempGainItems);

			//몬스터 처치 리스트 추가
			if (m_pPlayScene.m_lKillMonsterList.Count != 0)
			{
				request.Add("killMonsterIds", m_pPlayScene.m_lKillMonsterList);
			}
		}

		WebServer.Instance.StartWebRequest("explore/exit", request, true, WebServer.RequestData.Type.Play);
	}

	public void ExploreExitComplete(bool isDropout)
	{
		SoundManager.Instance.Stop("uw_snd_heartbeat");

		if (isDropout)
		{
			m_pPlayScene.OpenOkPanel(LanguageManager.GetInst().GetText("EXPLORE_EXIT_ERROR_9"), UI_Ok.State.GameExit);
		}
		else
		{
			if (PlayerManager.GetInst().m_isAllClear)
				AutoFade.LoadLevel("EndingScene");
			else
				AutoFade.LoadLevel("LobbyScene");
		}
	}

	public void ExploreExitFail(int failType)
	{
		string failName = LanguageManager.GetInst().GetText("EXPLORE_EXIT_ERROR_" + failType.ToString());
		m_pPlayScene.OpenOkPanel(failName, UI_Ok.State.Normal);
	}
	#endregion

	#region 캐릭터 부활
	public void ExploreResurrection()
	{
		AnalyticsManager.GetInst().RetentionRubySpend("ExploreRevival");

		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("characterSrl", m_pPlayScene.m_pChar.m_pCharacterOwn.m_iId);
		request.Add("stageId", m_pPlayScene.GetNowStage().m_iId);
		WebServer.Instance.StartWebRequest("explore/resurrection", request, true, WebServer.RequestData.Type.Play);
	}

	public void ExploreResurrectionComplete()
	{
		m_pPlayScene.m_pResultPanel.SetActive(false);
		m_pPlayScene.m_pChar.StartRevival(m_pPlayScene.m_pChar.GetMaxHp(), m_pPlayScene.m_pChar.GetMaxRp());
		m_pPlayScene.resurrectionCount++;
	}
	public void ExploreResurrectionFail(int failType)
	{
	}
	#endregion

	#region 상점

	public void MarketBuy(int marketId)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("id", marketId);
		WebServer.Instance.StartWebRequest("lobby/buyMarketSale", request, true, WebServer.RequestData.Type.Play);
	}

	public void MarketBuy(int marketId, string verify)
	{
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("id", marketId);
		request.Add("inAppPaidObj", verify);
		int platform = 0;
#if UNITY_ANDROID
		platform = 1;
#elif UNITY_IOS
		platform = 2;
#endif
		request.Add("platformType", platform);

		WebServer.Instance.StartWebRequest("lobby/buyMarketSale", request, true, WebServer.RequestData.Type.Play);
	}

	public void MarketBuyComplete(int marketId, bool isInApp)
	{
		// 사후 지표용 
		// 구매한 상품 ID
		MarketManager.MarketSaleData temp_data = MarketManager.GetInst().GetMarketSaleData(marketId);
		if (temp_data.m_iBuyType == 1)
		{
			AnalyticsManager.GetInst().RetentionMarketBuyInApp(temp_data.m_iId.ToString());
		}
		else if (temp_data.m_iBuyType == 2)
		{
			AnalyticsManager.GetInst().RetentionMarketBuyCube(temp_data.m_iId.ToString());
		}

		// 특별상품 구매처리
		if (isInApp)
		{
			InAppManager.Instance.ConfirmPendingPurchase(temp_data.m_strInAppName);
		}

		m_pPlayScene.CloseMarketPanel();

		LobbyScene_RewardResultPanel.BoxType type;
		if (temp_data.m_iRewardType == (int)RewardManager.Type.Package)
		{
			if (temp_data.m_iRewardRefId == 1)
			{
				type = LobbyScene_RewardResultPanel.BoxType.Starter1;
			}
			else
			{
				type = LobbyScene_RewardResultPanel.BoxType.Starter2;
			}
		}
		else if (temp_data.m_iRewardType == (int)RewardManager.Type.Gacha)
		{
			if (temp_data.m_iGrade == 1)
			{
				type = LobbyScene_RewardResultPanel.BoxType.Normal;
			}
			else if(temp_data.m_iGrade == 2)
			{
				type = LobbyScene_RewardResultPanel.BoxType.Rare;
			}
			else
			{
				type = LobbyScene_RewardResultPanel.BoxType.Uniq;
			}
		}
		else if (temp_data.m_iRewardType == (int)RewardManager.Type.Gold)
		{
			type = LobbyScene_RewardResultPanel.BoxType.Gold;
		}
		else if (temp_data.m_iRewardType == (int)RewardManager.Type.Ruby)
		{
			type = LobbyScene_RewardResultPanel.BoxType.Ruby;
		}
		else
		{
			type = LobbyScene_RewardResultPanel.BoxType.Default;
		}

		m_pPlayScene.m_pResultPanel.transform.Find("NowGoods/GoldLabel").GetComponent<UILabel>().text = PlayerManager.GetInst().GetGold().ToString();
		m_pPlayScene.m_pResultPanel.transform.Find("NowGoods/RubyLabel").GetComponent<UILabel>().text = PlayerManager.GetInst().GetRuby().ToString();

		m_pPlayScene.OpenRewardResultPanel(LobbyScene_RewardResultPanel.PanelState.PlayMarket, type);
	}
	public void MarketBuyFail(int failType, Dictionary<string, object> request)
	{
		string failName = LanguageManager.GetInst().GetText("MARKET_BUY_ERROR_" + failType.ToString());
		m_pPlayScene.OpenOkPanel(failName, UI_Ok.State.Normal);

		// 끝까지 실행되지 않았다면 ConfirmPendingPurchase를 실행하지 않았기 때문에 실행을 할 수 없으니
		// 보내 놓고 실패하는 경우는 여기서 처리를 해야 한다.
		if (failType == 2)
		{
			MarketManager.MarketSaleData temp_data = MarketManager.GetInst().GetMarketSaleData(int.Parse(request["id"].ToString()));
			// 특별상품 구매처리
			InAppManager.Instance.ConfirmPendingPurchase(temp_data.m_strInAppName);
		}
	}
	#endregion

	#region 튜토리얼

	public void ClearTutorial(bool isSkip)
	{ 
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("tutorialProcType", isSkip ? 1 : 2);
		WebServer.Instance.StartWebRequest("user/updateTutorialProcType", request, true, WebServer.RequestData.Type.Play);
	}
	public void ClearTutorialComplete()
	{
		TutorialManager.Instance.SkipTutorial();
	}
	public void ClearTutorialFail(int failType)
	{
	}
	#endregion
}
