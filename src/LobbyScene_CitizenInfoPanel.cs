/*
 * Shows one selected citizen in a lobby popup: portrait, HP/RP/EXP bars, abilities, equipment,
 * state, desire and named skill. The layout and buttons change with the PanelState given to
 * OpenPanel. OpenPanel must run first, because it resolves m_pLobbyScene, which every other method
 * reads, and it stores the state that later decides where ClosePanel returns, which request
 * GameStartBtn sends and what the equipment slots do. Data comes from singleton managers. Actions
 * mostly go to the lobby controller, its dialogs or its web request object. While the panel is
 * active, Update refreshes HP and EXP once per second.
 */
using UnityEngine;
using System.Collections;
using ChemiJson;
using DG.Tweening;

/// <summary>
/// Every UI element is reached by a hard-coded transform.Find path under this object or under a
/// serialized root. If a child is renamed or moved, Find returns null and the chained GetComponent
/// or gameObject access that follows throws.
/// </summary>
public class LobbyScene_CitizenInfoPanel : MonoBehaviour
{
    /// <summary>
    /// Assigned only in OpenPanel, by a scene search. SecondUpdate returns early while it is null,
    /// so the per-second refresh does nothing until the panel has been opened once.
    /// </summary>
    private LobbyScene_Controller m_pLobbyScene;
    /// <summary>
    /// Collects Time.deltaTime until it reaches one second, then Update runs SecondUpdate and sets
    /// the timer back to 0 rather than subtracting 1. A frame that lands at 1.02 s therefore starts
    /// the next second at 0, not at 0.02.
    /// </summary>
    private float m_fSecondTimer = 0f;
    /// <summary>
    /// Set on every OpenPanel call. LockBtn reads it to reopen in the same mode, and ClosePanel
    /// reads it to choose which list to return to. GameStartBtn uses it to pick the explore
    /// request, the slot handlers use it to choose workshop or equip-list handling, and
    /// OnClick_Customize passes it on.
    /// </summary>
    private LobbyScene_CitizenInfoPanel.PanelState m_ePanelState;

    /// <summary>
    /// Main information block. Most Find paths in this class are relative to it, and OpenPanel
    /// resets its children's positions and visibility on each open before any state-specific
    /// change.
    /// </summary>
    public GameObject m_pBackGroundBack;
    /// <summary>
    /// Optional sections. OpenPanel hides each of these on every open and re-enables only the ones
    /// the current state needs, so nothing from a previous open stays visible.
    /// </summary>
    public GameObject m_pDesireBack;
    public GameObject m_pExploreBack;
    public GameObject m_pCureCompleteBack;
    public GameObject m_pSkillBack;
    public GameObject m_pAutoExploreBack;
    /// <summary>
    /// Unlike the sections above, these two are toggled only by their own Open/Close methods, not
    /// by OpenPanel.
    /// </summary>
    public GameObject m_pHappinessInfoBack;
    public GameObject m_pChangeNameBack;

    /// <summary>
    /// Level-up sub-panel. It is shown over the info panel and filled by UpdateLevelUpInfoCount, in
    /// either its info view or its result view.
    /// </summary>
    public GameObject m_pLevelUpBack;
    /// <summary>
    /// Scale-pop tween for the level-up result sprite. It is killed before a new one is built, and
    /// its last callback kills it as well.
    /// </summary>
    private Sequence m_pLevelEffectSeq;

    /// <summary>
    /// Container and prefab for the prepare-buff choices. CharacterExploreSet clears the grid and
    /// fills it again from BuffManager's list on every explore-type open.
    /// </summary>
    public UIGrid m_pPrepareBuffGrid;
    public GameObject m_pPrepareBuffContent;

    /// <summary>
    /// Looping pulse on the RP cure button. CharacterInfoSet kills it and builds it again, so only
    /// one pulse drives the button at a time.
    /// </summary>
    private Sequence m_pRpBtnSeq;

    /// <summary>
    /// Opening mode. ListSelect and DirectSelect add desire, skill, kick and rename. The three
    /// explore modes add the explore section. ChangeCitizen uses the cure-complete layout. Workshop
    /// hides most buttons, and AutoExpore adds the auto-explore cost section. Level-up and
    /// customize appear only in ListSelect, DirectSelect and InvasionSelect.
    /// </summary>
    public enum PanelState
    {
        ListSelect,
        DirectSelect,
        ExploreSelect,
        ChangeCitizen,
        InvasionSelect,
        AutoExpore,
        ChallengeExplore,
        InfinityTower,
        Workshop
    }

    /// <summary>
    /// Rebuilds the whole panel for the selected citizen. It fills shared data, restores every
    /// shared element to its default position and visibility, then applies the state-specific
    /// branch. The reset matters because the ChangeCitizen branch moves and hides many of these
    /// elements and nothing else restores them. At the end, only states not excluded by the final
    /// check get the level-up and customize buttons.
    /// </summary>
    public void OpenPanel(PanelState state)
    {
        // Looked up by object name on every open. The scene needs an object called
        // "SceneController" with a LobbyScene_Controller on it, or the next line that reads
        // m_pLobbyScene throws.
        m_pLobbyScene = GameObject.Find("SceneController").GetComponent<LobbyScene_Controller>();

        this.gameObject.SetActive(true);
        // Must be assigned before the Set calls below, because CharacterItemSet reads
        // m_ePanelState to decide whether to show the challenge lock overlays.
        m_ePanelState = state;
        CharacterThumbnailSet();
        CharacterInfoSet();
        CharacterAbilitySet();
        CharacterItemSet();
        CharacterStateSet();
        // Every optional section starts hidden. The branches below, or CharacterDesireSet,
        // CharacterSkillSet, CharacterExploreSet and CharacterCureCompleteSet, turn back on only
        // the sections that belong to this state.
        m_pDesireBack.SetActive(false);
        m_pExploreBack.SetActive(false);
        m_pCureCompleteBack.SetActive(false);
        m_pHappinessInfoBack.SetActive(false);
        m_pSkillBack.SetActive(false);
        m_pAutoExploreBack.SetActive(false);

        // Default height for the main block. The detail and explore branches below raise it to 200
        // or 203 when extra sections stack under it.
        transform.Find("BackGround").localPosition = new Vector3(0, 110f, 0f);
        // Removes a cure effect that CharacterCureCompleteSet instantiated during an earlier
        // ChangeCitizen open. Unity appends "(Clone)" to instantiated names, which is why the path
        // ends that way. Only the first match is destroyed per open.
        if (m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/CureEffect(Clone)") != null)
        {
            Destroy(m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/CureEffect(Clone)").gameObject);
        }
        // CharacterCureCompleteSet hides these five elements, so each open shows them again before
        // the state branch runs.
        m_pBackGroundBack.transform.Find("StateLabel").gameObject.SetActive(true);
        m_pBackGroundBack.transform.Find("StateSprite").gameObject.SetActive(true);
        m_pBackGroundBack.transform.Find("Mask").gameObject.SetActive(true);
        m_pBackGroundBack.transform.Find("Suit").gameObject.SetActive(true);
        m_pBackGroundBack.transform.Find("Bot").gameObject.SetActive(true);
        // Shows the RP cure button only while RP is below its maximum, which matches the toggle
        // already applied in CharacterInfoSet. The Workshop and ChangeCitizen paths hide it again
        // later.
        if (CharacterManager.GetInst().GetNowRp(m_pLobbyScene.m_pSelectCharacter) < CharacterManager.GetInst().GetMaxRp(m_pLobbyScene.m_pSelectCharacter))
        {
            m_pBackGroundBack.transform.Find("RpCureBtn").gameObject.SetActive(true);
        }
        else
        {
            m_pBackGroundBack.transform.Find("RpCureBtn").gameObject.SetActive(false);
        }
        m_pBackGroundBack.transform.Find("Ap/Ap").GetComponent<UILabel>().text = CharacterManager.GetInst().GetCharacterAp(m_pLobbyScene.m_pSelectCharacter).ToString();
        // Shows DP as "now/max", with no spaces, unlike the HP and RP labels.
        m_pBackGroundBack.transform.Find("Dp/Dp").GetComponent<UILabel>().text = CharacterManager.GetInst().GetCharacterNowDp(m_pLobbyScene.m_pSelectCharacter) + "/" + CharacterManager.GetInst().GetCharacterMaxDp(m_pLobbyScene.m_pSelectCharacter);


        // Default layout positions for the character block. CharacterCureCompleteSet overrides the
        // same elements with its own coordinates, so a change here usually needs a matching change
        // there.
        m_pBackGroundBack.transform.Find("CharacterInfo").localPosition = new Vector3(0, -30f, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg").localPosition = new Vector3(-200f, 95, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/Rp").localPosition = new Vector3(-200f, -5, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/Hp").localPosition = new Vector3(-200f, -40, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/Happiness").gameObject.SetActive(true);
        m_pBackGroundBack.transform.Find("CharacterInfo/Level").localPosition = new Vector3(-95f, 145, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/Exp").localPosition = new Vector3(25, 145f, 0);

        m_pBackGroundBack.transform.Find("CharacterInfo/Job").localPosition = new Vector3(0, 190f, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/AbilityGrid").localPosition = new Vector3(25, 60f, 0);
        // These buttons and the cure message start hidden. They are re-enabled by state: kick and
        // rename in the detail states, kick in ChangeCitizen, level-up and customize at the end of
        // the method, and the message by CharacterCureCompleteSet.
        m_pBackGroundBack.transform.Find("CureMessage").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("NameChangeBtn").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("KickBtn").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("LevelUpBtn").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("CustomizeBtn").gameObject.SetActive(false);

        // 잠금 여부에 따라 버튼 세팅
        if (CharacterManager.GetInst().isLockCitizen(m_pLobbyScene.m_pSelectCharacter.m_iId))
        {
            // The lock button's sprite follows CharacterManager's lock flag. LockBtn flips that
            // flag and calls OpenPanel again, which lands here with the new value.
            transform.Find("BackGround/LockBtn").GetComponent<UIButton>().normalSprite = "lobby_btn_lock";
        }
        else
        {
            transform.Find("BackGround/LockBtn").GetComponent<UIButton>().normalSprite = "lobby_btn_unlock";
        }

        // Detail view from the citizen list or a direct pick. It offers kick and rename, and shows
        // desire and skill sections when the citizen has them.
        if (m_ePanelState == PanelState.DirectSelect || m_ePanelState == PanelState.ListSelect)
        {
            m_pBackGroundBack.transform.Find("KickBtn").gameObject.SetActive(true);
            m_pBackGroundBack.transform.Find("NameChangeBtn").gameObject.SetActive(true);

            CharacterDesireSet();
            CharacterSkillSet();

            // Stacks the optional sections under the main block. With both a named id and a
            // desire, the block is raised to 200 and the skill sits at -190 with desire at -370.
            // With only one of them, that section sits at -280 and the block stays at 110.
            if (m_pLobbyScene.m_pSelectCharacter.m_iNamedId != 0 && m_pLobbyScene.m_pSelectCharacter.m_iDesireId != 0)
            {
                transform.Find("BackGround").localPosition = new Vector3(0, 200, 0);
                m_pSkillBack.transform.localPosition = new Vector3(0, -190, 0);
                m_pDesireBack.transform.localPosition = new Vector3(0, -370, 0);
            }
            else if (m_pLobbyScene.m_pSelectCharacter.m_iNamedId != 0)
            {
                m_pSkillBack.transform.localPosition = new Vector3(0, -280, 0);
            }
            else if (m_pLobbyScene.m_pSelectCharacter.m_iDesireId != 0)
            {
                m_pDesireBack.transform.localPosition = new Vector3(0, -280, 0);
            }
        }
        else if (m_ePanelState == PanelState.ExploreSelect || m_ePanelState == PanelState.ChallengeExplore || m_ePanelState == PanelState.InfinityTower)
        {
            // Explore-type states always raise the main block so the explore section fits below
            // it.
            transform.Find("BackGround").localPosition = new Vector3(0, 200, 0);

            // The tower swaps the normal start button for its own, whose label shows either the
            // remaining tries or an ad prompt.
            if (m_ePanelState == PanelState.InfinityTower)
            {
                transform.Find("ExploreBack/StartBtn").gameObject.SetActive(false);
                transform.Find("ExploreBack/InfinityStartBtn").gameObject.SetActive(true);

                UILabel infinityDescLabel = transform.Find("ExploreBack/InfinityStartBtn/Desc").GetComponent<UILabel>();
                UILabel infinityCountLabel = transform.Find("ExploreBack/InfinityStartBtn/ExploreCount").GetComponent<UILabel>();
                GameObject adIconObj = transform.Find("ExploreBack/InfinityStartBtn/Img_Ad").gameObject;

                // Ad 탐색
                if (PlayerManager.GetInst().m_InfinityTryCnt < GlobalManager.GetInst().GetConstValue_Int("MAX_INFINITY_SEARCH"))
                {
                    // Below the MAX_INFINITY_SEARCH constant, the try count is shown. For example,
                    // with 2 tries and a maximum of 5 the label reads "2 / 5" and the ad icon is
                    // hidden. At 5 tries the else branch shows the ad icon instead. GameStartBtn
                    // applies the same comparison, so both must stay in step.
                    adIconObj.SetActive(false);
                    infinityCountLabel.gameObject.SetActive(true);

                    infinityCountLabel.text = string.Format("{0} / {1}", PlayerManager.GetInst().m_InfinityTryCnt, GlobalManager.GetInst().GetConstValue_Int("MAX_INFINITY_SEARCH"));
                    // The description takes the maximum as its format argument, read here through
                    // the string accessor rather than the integer one used for the count.
                    infinityDescLabel.text = LanguageManager.GetInst().GetText("INFINITY_PLAY_COUNT", GlobalManager.GetInst().GetConstValue("MAX_INFINITY_SEARCH"));
                }
                else
                {
                    adIconObj.SetActive(true);
                    infinityCountLabel.gameObject.SetActive(false);

                    infinityDescLabel.text = LanguageManager.GetInst().GetText("INFINITY_PLAY_AD");
                }
            }
            else
            {
                transform.Find("ExploreBack/StartBtn").gameObject.SetActive(true);
                transform.Find("ExploreBack/InfinityStartBtn").gameObject.SetActive(false);
            }

            // CharacterExploreSet reads m_ePanelState to lock challenge buffs, and
            // CharacterSkillSet only shows anything for a named citizen.
            CharacterExploreSet();
            CharacterSkillSet();

            // With a named skill, the skill section sits at -121 and the explore section drops to
            // -191 beneath it. Without one, the explore section moves up to -100.
            if (m_pLobbyScene.m_pSelectCharacter.m_iNamedId != 0)
            {
                transform.Find("BackGround").localPosition = new Vector3(0, 203, 0);
                m_pSkillBack.transform.localPosition = new Vector3(0, -121, 0);
                m_pExploreBack.transform.localPosition = new Vector3(0, -191, 0);
            }
            else
            {
                m_pExploreBack.transform.localPosition = new Vector3(0, -100, 0);
            }
        }
        else if (m_ePanelState == PanelState.ChangeCitizen)
        {
            // Cure-complete mode gets the kick button, which KickBtn routes to the wait-citizen
            // banish dialog, plus the alternate layout from CharacterCureCompleteSet.
            m_pBackGroundBack.transform.Find("KickBtn").gameObject.SetActive(true);
            CharacterCureCompleteSet();
        }
        else if (m_ePanelState == PanelState.Workshop)
        {
            // Workshop mode hides every action button, including the explore start buttons. The
            // equipment slot handlers then forward the tapped item to the workshop instead of
            // opening the equip list.
            m_pBackGroundBack.transform.Find("KickBtn").gameObject.SetActive(false);
            transform.Find("ExploreBack/StartBtn").gameObject.SetActive(false);
            transform.Find("ExploreBack/InfinityStartBtn").gameObject.SetActive(false);
            m_pBackGroundBack.transform.Find("NameChangeBtn").gameObject.SetActive(false);
            m_pBackGroundBack.transform.Find("RpCureBtn").gameObject.SetActive(false);
            m_pBackGroundBack.transform.Find("CustomizeBtn").gameObject.SetActive(false);
            m_pBackGroundBack.transform.Find("LevelUpBtn").gameObject.SetActive(false);
            m_pBackGroundBack.transform.Find("CureMessage").gameObject.SetActive(false);
        }
        else if (m_ePanelState == PanelState.AutoExpore)
        {
            // Cost scales with a player count derived from HP plus RP against the theme's damage
            // value. For example, HP 60 and RP 30 against m_iAEDamageValue 40 give 2.25, which
            // rounds up to 3. With m_iAEFuel 10 and m_iAEGold 100 that needs 30 fuel and 300 gold.
            // AutoExploreStart repeats this formula, so the two must stay in step.
            m_pAutoExploreBack.SetActive(true);
            float damagePer = (float)(CharacterManager.GetInst().GetNowHp(m_pLobbyScene.m_pSelectCharacter) + CharacterManager.GetInst().GetNowRp(m_pLobbyScene.m_pSelectCharacter)) / (float)MapManager.GetInst().GetNowSelectThema().m_iAEDamageValue;
            int playerCount = Mathf.CeilToInt(damagePer);
            int needFuel = (MapManager.GetInst().GetNowSelectThema().m_iAEFuel * playerCount);
            int needGold = (MapManager.GetInst().GetNowSelectThema().m_iAEGold * playerCount);

            // Shows ": owned / needed" for each resource. The colour lines below turn the text red
            // when owned is below needed and white otherwise.
            m_pAutoExploreBack.transform.Find("Fuel").GetComponent<UILabel>().text = ": " + PlayerManager.GetInst().GetFuel() + " / " + needFuel;
            m_pAutoExploreBack.transform.Find("Gold").GetComponent<UILabel>().text = ": " + PlayerManager.GetInst().GetGold() + " / " + needGold;

            if (PlayerManager.GetInst().GetFuel() < needFuel)
            {
                m_pAutoExploreBack.transform.Find("Fuel").GetComponent<UILabel>().color = new Color(1.0f, 0.0f, 0.0f);
            }
            else
            {
                m_pAutoExploreBack.transform.Find("Fuel").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
            }

            if (PlayerManager.GetInst().GetGold() < needGold)
            {
                m_pAutoExploreBack.transform.Find("Gold").GetComponent<UILabel>().color = new Color(1.0f, 0.0f, 0.0f);
            }
            else
            {
                m_pAutoExploreBack.transform.Find("Gold").GetComponent<UILabel>().color = new Color(1.0f, 1.0f, 1.0f);
            }
            
            // The explanation embeds the selected theme's localized name, looked up with the theme
            // id appended to MAP_THEMA_NAME_.
            m_pAutoExploreBack.transform.Find("ExplainLabel").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("AUTO_EXPLORE_EXPLAIN", LanguageManager.GetInst().GetText("MAP_THEMA_NAME_" + MapManager.GetInst().GetNowSelectThema().m_iId));
        }

        // 레벨업은 시민관리실에서만 가능
        if (m_ePanelState != PanelState.ChangeCitizen && m_ePanelState != PanelState.ExploreSelect && m_ePanelState != PanelState.AutoExpore
            && m_ePanelState != PanelState.ChallengeExplore && m_ePanelState != PanelState.InfinityTower && m_ePanelState != PanelState.Workshop)
        {
            // Reached only in ListSelect, DirectSelect and InvasionSelect. LevelUpBtnCheck still
            // hides the level-up button at the last level, while customize is always shown in
            // these states.
            LevelUpBtnCheck();
            m_pBackGroundBack.transform.Find("CustomizeBtn").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Recomputes the same fuel and gold cost OpenPanel displayed and checks fuel before gold. A
    /// fuel shortage opens the image dialog in LackFuel state, and a gold shortage opens a plain OK
    /// panel; either one returns without a request. Otherwise the request mode comes from the
    /// auto-explore list panel's state: 1 for map select, 2 for complete. Any other state sends
    /// nothing.
    /// </summary>
    public void AutoExploreStart()
    {
        float damagePer = (float)(CharacterManager.GetInst().GetNowHp(m_pLobbyScene.m_pSelectCharacter) + CharacterManager.GetInst().GetNowRp(m_pLobbyScene.m_pSelectCharacter)) / (float)MapManager.GetInst().GetNowSelectThema().m_iAEDamageValue;
        int playerCount = Mathf.CeilToInt(damagePer);
        int needFuel = (MapManager.GetInst().GetNowSelectThema().m_iAEFuel * playerCount);
        int needGold = (MapManager.GetInst().GetNowSelectThema().m_iAEGold * playerCount);

        if (needFuel > PlayerManager.GetInst().GetFuel())
        {
            m_pLobbyScene.m_pFeedBackPanel.OpenImgOkCancelPanel(LanguageManager.GetInst().GetText("LACK_FUEL"), LanguageManager.GetInst().GetText("LACK_FUEL_WARNING"), "caution_8", UI_ImgOkCanel.State.LackFuel);
            return;
        }
        else if (needGold > PlayerManager.GetInst().GetGold())
        {
            m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("LACK_GOLD"), UI_Ok.State.Normal, false);
            return;
        }

        if (m_pLobbyScene.m_pAutoExploreCitizenListPanel.GetComponent<LobbyScene_AutoExploreCitizenListPanel>().GetPanelState() == LobbyScene_AutoExploreCitizenListPanel.PanelState.AutoExploreMapSelect)
        {
            m_pLobbyScene.m_pLobbyWebRequest.AutoExploreStart(m_pLobbyScene.m_pSelectCharacter.m_iId, MapManager.GetInst().GetNowSelectThema().m_iId, 1);
        }
        else if (m_pLobbyScene.m_pAutoExploreCitizenListPanel.GetComponent<LobbyScene_AutoExploreCitizenListPanel>().GetPanelState() == LobbyScene_AutoExploreCitizenListPanel.PanelState.AutoExploreComplete)
        {
            m_pLobbyScene.m_pLobbyWebRequest.AutoExploreStart(m_pLobbyScene.m_pSelectCharacter.m_iId, MapManager.GetInst().GetNowSelectThema().m_iId, 2);
        }
    }

    /// <summary>
    /// Flips the lock flag, then rebuilds the whole panel in the current state so the lock sprite
    /// and everything else reflect it. The rebuild also recreates tweens and, in ChangeCitizen, the
    /// cure effect.
    /// </summary>
    public void LockBtn()
    {
        if (CharacterManager.GetInst().isLockCitizen(m_pLobbyScene.m_pSelectCharacter.m_iId))
        {

            CharacterManager.GetInst().UnLockCitizen(m_pLobbyScene.m_pSelectCharacter.m_iId);
        }
        else
        {
            CharacterManager.GetInst().LockCitizen(m_pLobbyScene.m_pSelectCharacter.m_iId);
        }

        OpenPanel(m_ePanelState);
    }

    /// <summary>
    /// Hides the level-up button once IsLastLevel reports the citizen's experience at the final
    /// level, and shows it otherwise.
    /// </summary>
    private void LevelUpBtnCheck()
    {
        if (CharacterManager.GetInst().IsLastLevel(m_pLobbyScene.m_pSelectCharacter.GetExp()))
        {
            m_pBackGroundBack.transform.Find("LevelUpBtn").gameObject.SetActive(false);
        }
        else
        {
            m_pBackGroundBack.transform.Find("LevelUpBtn").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only named citizens show a skill section. Each buff id is written into the same Name,
    /// Explain and sprite widgets, so with several ids the last one in m_aBuffIds is what stays on
    /// screen. For unnamed citizens the section stays as OpenPanel left it, hidden.
    /// </summary>
    private void CharacterSkillSet()
    {
        if (m_pLobbyScene.m_pSelectCharacter.m_iNamedId != 0)
        {
            CharacterManager.CitizenNamedData namedData = CharacterManager.GetInst().GetCitizenNamedData(m_pLobbyScene.m_pSelectCharacter.m_iNamedId);

            m_pSkillBack.SetActive(true);
            for (int i = 0; i < namedData.m_aBuffIds.Length; i++)
            {
                BuffManager.buffData buffData = BuffManager.GetInst().GetBuffData(namedData.m_aBuffIds[i]);
                m_pSkillBack.transform.Find("Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("BUFF_NAME_" + namedData.m_aBuffIds[i]);
                m_pSkillBack.transform.Find("Explain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("BUFF_EXPLAIN_" + namedData.m_aBuffIds[i]);
                m_pSkillBack.transform.Find("SkillImg/Sprite").GetComponent<UISprite>().spriteName = "ingame_buff_item_" + buffData.m_strResName;
            }
        }
    }

    /// <summary>
    /// Price is the missing RP times the per-point gold rate of the citizen's current level. For
    /// example, max 100 and current 70 with m_iRpCureGold 5 cost 30 × 5 = 150 gold. At full RP
    /// nothing happens. With enough gold a RpCureInfo confirmation opens; otherwise a GoMarket
    /// prompt opens.
    /// </summary>
    public void RpCureBtn()
    {
        int maxRp = CharacterManager.GetInst().GetMaxRp(m_pLobbyScene.m_pSelectCharacter);
        int nowRp = m_pLobbyScene.m_pSelectCharacter.m_iRp;

        if (maxRp > nowRp)
        {
            int nowPrice = CharacterManager.GetInst().GetCitizenLevelData(CharacterManager.GetInst().GetCitizenLevelByExp(m_pLobbyScene.m_pSelectCharacter.GetExp())).m_iRpCureGold;
            
            int cost = (maxRp - nowRp) * nowPrice;

            if (PlayerManager.GetInst().GetGold() >= cost)
            {
                m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("RP_COIN_CURE", cost.ToString()), UI_OkCancel.State.RpCureInfo, true);
            }
            else
            {
                // The GoMarket prompt receives the RpCureInfo state name and the Gold tab as JSON
                // values alongside its own state.
                JsonObjectCollection jsonCollection = new JsonObjectCollection();
                jsonCollection.Add(new JsonStringValue("State", "RpCureInfo"));
                jsonCollection.Add(new JsonStringValue("TapType", "Gold"));
                m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_GOLD_GO_MARKET"), UI_OkCancel.State.GoMarket, true, jsonCollection);
            }
        }
    }

    /// <summary>
    /// ClosePanel has no branch for ChangeCitizen, so opened from cure-complete it only hides the
    /// panel, and the InComeWait list opened next is the only panel that follows. In a tutorial the
    /// step is advanced afterwards.
    /// </summary>
    public void CitizenCureCompleteBtn()
    {
        ClosePanel();
        
        m_pLobbyScene.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.InComeWait, true);

        if(TutorialManager.Instance.isEnable)
        {
            TutorialManager.Instance.NextStep();
        }
    }

    /// <summary>
    /// Runs after OpenPanel's default layout, so the coordinates here override it. The effect is
    /// parented under CitizenImg, where the next OpenPanel finds it by its "(Clone)" name and
    /// destroys it. Setting transform.parent keeps the world position, so localPosition is zeroed
    /// afterwards to centre the effect on the portrait.
    /// </summary>
    private void CharacterCureCompleteSet()
    {
        m_pCureCompleteBack.SetActive(true);
        GameObject effect = Instantiate(ResourcesManager.GetInst().GetEffectResources("CureEffect")) as GameObject;
        effect.transform.parent = m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg");
        effect.transform.localPosition = new Vector3(0f, 0f, 0f);

        m_pBackGroundBack.transform.Find("CharacterInfo").localPosition = new Vector3(90f, 45f, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg").localPosition = new Vector3(-200f, 2, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/Rp").localPosition = new Vector3(-200f, -98f, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/Hp").localPosition = new Vector3(-200f, -133, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/Happiness").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("CharacterInfo/Level").localPosition = new Vector3(-95f, 30f, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/Exp").localPosition = new Vector3(25f, 30, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/Job").localPosition = new Vector3(10f, 80.0f, 0);
        m_pBackGroundBack.transform.Find("CharacterInfo/AbilityGrid").localPosition = new Vector3(25f, -60f, 0);

        m_pBackGroundBack.transform.Find("StateLabel").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("StateSprite").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("Mask").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("Suit").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("Bot").gameObject.SetActive(false);

        m_pBackGroundBack.transform.Find("RpCureBtn").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("CureMessage").gameObject.SetActive(true);

        //튜토리얼일 경우 "돌아가기" 버튼 비노출
        m_pCureCompleteBack.transform.Find("ReturnCure").gameObject.SetActive(!TutorialManager.Instance.isEnable);
    }

    /// <summary>
    /// Shows the explore section, rebuilds the prepare-buff choices, applies challenge locks,
    /// points the explanation at buff id 1, and may focus the first-explore guide on the start
    /// button.
    /// </summary>
    private void CharacterExploreSet()
    {
        m_pExploreBack.SetActive(true);

        // childCount is read once, and the loop always removes child 0, because DestroyImmediate
        // detaches each child at once and the rest shift down. With the deferred Destroy, the old
        // children would still be under the grid when Reposition runs below.
        int childCount = m_pPrepareBuffGrid.transform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            Transform obj = m_pPrepareBuffGrid.transform.GetChild(0);
            DestroyImmediate(obj.gameObject);
        }

        // One entry per BuffManager prepare-buff record, each scaled to 0.9 and given this panel
        // through Init.
        for (int i = 0; i < BuffManager.GetInst().m_lPrepareBuffDataList.Count; i++)
        {
            GameObject obj = NGUITools.AddChild(m_pPrepareBuffGrid.gameObject, m_pPrepareBuffContent);
            obj.GetComponent<LobbyScene_PrepareBuffContent>().Init(BuffManager.GetInst().m_lPrepareBuffDataList[i], this);
            obj.transform.localScale = new Vector3(0.9f, 0.9f, 1);
        }

        // Lays the new children out once they have all been added.
        m_pPrepareBuffGrid.Reposition();

        // In challenge and tower modes, each buff id listed in the map's
        // m_aChallengeLockPrepareBuff turns on the Lock child of the first matching entry under
        // the explore section's Grid. The inner break stops at that first match.
        if (m_ePanelState == PanelState.ChallengeExplore || m_ePanelState == PanelState.InfinityTower)
        {
            for (int i = 0; i < MapManager.GetInst().GetNowSelectMap().m_aChallengeLockPrepareBuff.Length; i++)
            {
                int lockPrepareBuffId = MapManager.GetInst().GetNowSelectMap().m_aChallengeLockPrepareBuff[i];
                for (int j = 0; j < m_pExploreBack.transform.Find("Grid").childCount; j++)
                {
                    if (m_pExploreBack.transform.Find("Grid").GetChild(j).GetComponent<LobbyScene_PrepareBuffContent>().m_pPrepareBuff.m_iId == lockPrepareBuffId)
                    {
                        m_pExploreBack.transform.Find("Grid").GetChild(j).Find("Lock").gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }

        // Places the explanation pointer above the entry whose buff id is 1 and fills its name and
        // explanation text. If no entry has id 1, the explanation keeps whatever it showed before.
        for (int i = 0; i < m_pExploreBack.transform.Find("Grid").childCount; i++)
        {
            if (m_pExploreBack.transform.Find("Grid").GetChild(i).GetComponent<LobbyScene_PrepareBuffContent>().m_pPrepareBuff.m_iId == 1)
            {
                m_pExploreBack.transform.Find("PrepareBuffExplain/Point").localPosition = new Vector3(m_pExploreBack.transform.Find("Grid").GetChild(i).localPosition.x, 93f, 0);
                m_pExploreBack.transform.Find("PrepareBuffExplain/Name").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PREPARE_BUFF_NAME_" + 1);
                m_pExploreBack.transform.Find("PrepareBuffExplain/Explain").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("PREPARE_BUFF_EXPLAIN_" + 1);
                break;
            }
        }

        //튜토 미완료 && 탐색 미시작 && 가이드 스텝이 1 일 경우
        if (!TutorialManager.Instance.isEnable && PlayerPrefs.GetInt("ExploreStart", 0) == 0 && PlayerPrefs.GetInt("GuideStep", 1) == 1)
        {
            // Reached only outside the tutorial, while the ExploreStart pref is 0 and GuideStep is
            // 1. Both default to those values, so a player with neither key saved gets the guide
            // focus on the start button.
            m_pLobbyScene.GuideFocusOn(m_pExploreBack.transform.Find("StartBtn"), true);
        }
    }

    /// <summary>
    /// For each selected prepare-buff id it updates the matching entry's count text to "X n" and
    /// floats its Minus marker. isCheck becomes true as soon as the list has any entry. A non-empty
    /// selection waits one second so the marker tween can play before PlayScene loads; an empty one
    /// loads at once.
    /// </summary>
    public void MinusPrepareBuff()
    {
        bool isCheck = false;
        for (int i = 0; i < BuffManager.GetInst().m_lSelectPrepareBuffIds.Count; i++)
        {
            int buffId = BuffManager.GetInst().m_lSelectPrepareBuffIds[i];
            Transform grid = m_pExploreBack.transform.Find("Grid");
            for (int j = 0; j < grid.childCount; j++)
            {
                if (grid.GetChild(j).GetComponent<LobbyScene_PrepareBuffContent>().m_pPrepareBuff.m_iId == buffId)
                {
                    grid.GetChild(j).Find("Count").GetComponent<UILabel>().text = "X " + BuffManager.GetInst().GetPrepareBuffData(buffId).m_iCount;
                    grid.GetChild(j).Find("Minus").gameObject.SetActive(true);
                    // DOLocalMoveY moves to a local y of 40 over one second. The value is a
                    // target, not an offset of 40 from the current position.
                    grid.GetChild(j).Find("Minus").DOLocalMoveY(40f, 1);
                }
            }
            isCheck = true;
        }
        
        if (isCheck)
        {
            // StartCoroutine needs this GameObject to be active, so the panel must still be open
            // when this runs.
            StartCoroutine(StartPlayScene());
        }
        else
        {
            AutoFade.LoadLevel("PlayScene");
        }
    }

    /// <summary>
    /// Delays the PlayScene load by one second of scaled time so the Minus tweens above can finish.
    /// </summary>
    IEnumerator StartPlayScene()
    {
        yield return new WaitForSeconds(1f);
        AutoFade.LoadLevel("PlayScene");
    }

    /// <summary>
    /// During the tutorial, this only advances the tutorial at step 900 and sends no request.
    /// Otherwise it rebuilds the prepare-buff selection from the entries whose Select child is
    /// active, then starts the run for the current state. Challenge mode sends 2, normal explore
    /// sends 1, and the tower sends 3 or plays an ad. Any other state only rebuilds the selection.
    /// </summary>
    public void GameStartBtn()
    {
        if (TutorialManager.Instance.isEnable)  // Tutorial
        {
            if (TutorialManager.Instance.GetNowStep() == 900)
            {
                TutorialManager.Instance.NextStep();
            }
        }
        else
        {
            // Cleared first so ids from an earlier start do not remain. MinusPrepareBuff later
            // reads this list to animate the consumed buffs.
            BuffManager.GetInst().m_lSelectPrepareBuffIds.Clear();
            for (int i = 0; i < m_pExploreBack.transform.Find("Grid").childCount; i++)
            {
                if (m_pExploreBack.transform.Find("Grid").GetChild(i).Find("Select").gameObject.activeSelf == true)
                {
                    BuffManager.GetInst().m_lSelectPrepareBuffIds.Add(m_pExploreBack.transform.Find("Grid").GetChild(i).GetComponent<LobbyScene_PrepareBuffContent>().m_pPrepareBuff.m_iId);
                }
            }


            if (m_ePanelState == PanelState.ChallengeExplore)
            {
                // All three equipped items must match the map's challenge serials. For example, a
                // matching suit and mask with a different bot gives cnt 2, which opens the
                // item-condition panel instead of starting.
                int cnt = 0;
                if (m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eSuit) != null && m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eSuit).m_iSrl == MapManager.GetInst().GetNowSelectMap().m_iChallengeSuit)
                {
                    cnt++;
                }
                if (m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eMask) != null && m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eMask).m_iSrl == MapManager.GetInst().GetNowSelectMap().m_iChallengeMask)
                {
                    cnt++;
                }
                if (m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eBot) != null && m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eBot).m_iSrl == MapManager.GetInst().GetNowSelectMap().m_iChallengeBot)
                {
                    cnt++;
                }
                if (cnt == 3)
                {
                    m_pLobbyScene.m_pLobbyWebRequest.ExploreStart(2);
                }
                else
                {
                    m_pLobbyScene.challengeItemConditionPanel.OpenChallengeItemCondition();
                }
            }
            else if (m_ePanelState == PanelState.ExploreSelect)
            {
                // Sends a per-map analytics event for map ids 1 to 3 only. Other maps skip
                // straight to the request.
                if (MapManager.GetInst().GetNowSelectMap().m_iId == 1)
                {
                    AnalyticsManager.GetInst().FirstExploreStartFactory1();
                }
                else if (MapManager.GetInst().GetNowSelectMap().m_iId == 2)
                {
                    AnalyticsManager.GetInst().FirstExploreStartFactory2();
                }
                else if (MapManager.GetInst().GetNowSelectMap().m_iId == 3)
                {
                    AnalyticsManager.GetInst().FirstExploreStartFactory3();
                }

                m_pLobbyScene.m_pLobbyWebRequest.ExploreStart(1);
            }
            else if (m_ePanelState == PanelState.InfinityTower)
            {
                // 무한 무한루프 탑 탐색 횟수가 남아있는 경우
                if (PlayerManager.GetInst().m_InfinityTryCnt < GlobalManager.GetInst().GetConstValue_Int("MAX_INFINITY_SEARCH"))
                {
                    // Uses the same MAX_INFINITY_SEARCH comparison that OpenPanel used to choose
                    // between the count label and the ad icon.
                    m_pLobbyScene.m_pLobbyWebRequest.ExploreStart(3);
                }
                else
                {
                    // Ad 플레이
                    AdManager.Instance.PlayAd(AdManager.State.InfinityShelter, null);
                }
            }
        }
    }
    
    /// <summary>
    /// Builds the portrait. The frame follows m_iRareType (2 rare, 3 uniq, anything else default),
    /// and the body sprite comes from skin, sex and grade. Hair appears only for a nonzero hair id
    /// and uses the mutation resource name at grade 1. UpdateLevelUpInfoCount repeats this logic
    /// for the level-up portrait, so the two must stay in step.
    /// </summary>
    private void CharacterThumbnailSet()
    {
        m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox";
        if (m_pLobbyScene.m_pSelectCharacter.m_pData.m_iRareType == 2)
        {
            m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_rare";
        }
        else if (m_pLobbyScene.m_pSelectCharacter.m_pData.m_iRareType == 3)
        {
            m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_uniq";
        }

        // The "_w" suffix is used only when m_iSexType is 2. It is passed to SetEquipItemSprite
        // along with the equipment list.
        string isWoman = "";
        if(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iSexType == 2)
        {
            isWoman = "_w";
        }

        m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Body").GetComponent<UISprite>().spriteName = PublicFunction.GetCharacterSkinName(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iSkinColorId, m_pLobbyScene.m_pSelectCharacter.m_pData.m_iSexType, m_pLobbyScene.m_pSelectCharacter.m_pData.m_iGrade);

        m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Hair").gameObject.SetActive(false);
        if (m_pLobbyScene.m_pSelectCharacter.m_pData.m_iHairId != 0)
        {
            m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Hair").gameObject.SetActive(true);

            if (m_pLobbyScene.m_pSelectCharacter.m_pData.m_iGrade == 1)
            {
                m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Hair").GetComponent<UISprite>().spriteName = "thumbnail_mu_hair_" + CharacterManager.GetInst().GetHairData(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iHairId).m_strMutationResName;
            }
            else
            {
                m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Hair").GetComponent<UISprite>().spriteName = "thumbnail_hair_" + CharacterManager.GetInst().GetHairData(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iHairId).m_strCitizenResName;
            }
        }
        // Suit and Mask are hidden before SetEquipItemSprite receives them, so a citizen's
        // portrait never keeps another citizen's equipment sprites.
        m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Suit").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Mask").gameObject.SetActive(false);

        UISprite maskSprite = m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Mask").GetComponent<UISprite>();
        UISprite suitSprite = m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Suit").GetComponent<UISprite>();

        PublicFunction.SetEquipItemSprite(m_pLobbyScene.m_pSelectCharacter.m_lEquipItem, maskSprite, suitSprite, isWoman);
    }

    /// <summary>
    /// Fills name, real name, HP, EXP, level, RP, job and happiness, and restarts the RP button
    /// pulse. RealName is empty when no named data is found for m_iNamedId.
    /// </summary>
    private void CharacterInfoSet()
    {
        m_pBackGroundBack.transform.Find("Name").GetComponent<UILabel>().text = m_pLobbyScene.m_pSelectCharacter.m_pData.m_strName;

        CharacterManager.CitizenNamedData namedData = CharacterManager.GetInst().GetCitizenNamedData(m_pLobbyScene.m_pSelectCharacter.m_iNamedId);
        if( namedData == null)
        {
            m_pBackGroundBack.transform.Find("RealName").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            m_pBackGroundBack.transform.Find("RealName").GetComponent<UILabel>().text = namedData.m_strName;
        }
        m_pBackGroundBack.transform.Find("CharacterInfo/Hp/Slider").GetComponent<UISlider>().value = (float)CharacterManager.GetInst().GetNowHp(m_pLobbyScene.m_pSelectCharacter) / (float)CharacterManager.GetInst().GetMaxHp(m_pLobbyScene.m_pSelectCharacter);
        m_pBackGroundBack.transform.Find("CharacterInfo/Hp/Label").GetComponent<UILabel>().text = CharacterManager.GetInst().GetNowHp(m_pLobbyScene.m_pSelectCharacter) + " / " + CharacterManager.GetInst().GetMaxHp(m_pLobbyScene.m_pSelectCharacter);
        
        int nowLevel = CharacterManager.GetInst().GetCitizenLevelByExp(m_pLobbyScene.m_pSelectCharacter.GetExp());
        // EXP progress uses the previous level row's m_iNextExp as the floor, or 0 when that row
        // is missing. For example, at level 3 with row 2 at 200, row 3 at 500 and 350 EXP,
        // progress is (350 − 200) / (500 − 200) = 0.5.
        int preExp = (CharacterManager.GetInst().GetCitizenLevelData(nowLevel - 1) == null) ? 0 : (CharacterManager.GetInst().GetCitizenLevelData(nowLevel - 1).m_iNextExp);
        float prog = (CharacterManager.GetInst().GetNowExp(m_pLobbyScene.m_pSelectCharacter) - preExp) / ((float)CharacterManager.GetInst().GetCitizenLevelData(nowLevel).m_iNextExp - preExp);

        m_pBackGroundBack.transform.Find("CharacterInfo/Exp/Slider").GetComponent<UISlider>().value = prog;

        // Shows "MAX" when IsMaxLevel holds, and otherwise "Lv." with the level computed from
        // experience.
        if (CharacterManager.GetInst().IsMaxLevel(m_pLobbyScene.m_pSelectCharacter.GetExp()))
        {
            m_pBackGroundBack.transform.Find("CharacterInfo/Level").GetComponent<UILabel>().text = "MAX";
        }
        else
        {
            m_pBackGroundBack.transform.Find("CharacterInfo/Level").GetComponent<UILabel>().text = "Lv." + CharacterManager.GetInst().GetCitizenLevelByExp(m_pLobbyScene.m_pSelectCharacter.GetExp());
        }

        // A running pulse is killed and the button's scale reset to 0.6 before a new pulse is
        // built, so reopening never stacks two tweens on the same transform.
        if (m_pRpBtnSeq != null)
        {
            if (m_pRpBtnSeq.IsPlaying())
            {
                m_pRpBtnSeq.Kill(false);
                m_pBackGroundBack.transform.Find("RpCureBtn").localScale = new Vector3(0.6f, 0.6f, 1.0f);
            }
        }

        if (CharacterManager.GetInst().GetNowRp(m_pLobbyScene.m_pSelectCharacter) < CharacterManager.GetInst().GetMaxRp(m_pLobbyScene.m_pSelectCharacter))
        {
            // Loops forever, yoyo-ing the button between its current scale and 0.65 every 0.5 s.
            // It is built only while RP is below its maximum.
            m_pRpBtnSeq = DOTween.Sequence();
            m_pRpBtnSeq.Append(m_pBackGroundBack.transform.Find("RpCureBtn").DOScale(0.65f, 0.5f)).SetLoops(-1, LoopType.Yoyo);

            m_pBackGroundBack.transform.Find("RpCureBtn").gameObject.SetActive(true);
        }
        else
        {
            m_pBackGroundBack.transform.Find("RpCureBtn").gameObject.SetActive(false);
        }

        m_pBackGroundBack.transform.Find("CharacterInfo/Rp/Slider").GetComponent<UISlider>().value = (float)CharacterManager.GetInst().GetNowRp(m_pLobbyScene.m_pSelectCharacter) / (float)CharacterManager.GetInst().GetMaxRp(m_pLobbyScene.m_pSelectCharacter);
        m_pBackGroundBack.transform.Find("CharacterInfo/Rp/Label").GetComponent<UILabel>().text = (float)CharacterManager.GetInst().GetNowRp(m_pLobbyScene.m_pSelectCharacter) + " / " + CharacterManager.GetInst().GetMaxRp(m_pLobbyScene.m_pSelectCharacter);

        m_pBackGroundBack.transform.Find("CharacterInfo/Job").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("JOB_" + m_pLobbyScene.m_pSelectCharacter.m_pData.m_iJobId);
        m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Job").gameObject.SetActive(true);
        m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Job").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_" + m_pLobbyScene.m_pSelectCharacter.m_pData.m_iJobId;
        // Shows the happiness rate with a "%" suffix. The same rate drives the face and icon
        // choices below.
        m_pBackGroundBack.transform.Find("CharacterInfo/Happiness/Label").GetComponent<UILabel>().text = CharacterManager.GetInst().GetNowHappinessRate(m_pLobbyScene.m_pSelectCharacter) + "%";

        // Desire takes priority: any nonzero desire gives the angry face whatever the happiness.
        // Otherwise a rate at or below SAD_HAPPINESS gives sad. With a threshold of 30, a rate of
        // 30 is sad and 31 is happy.
        if (m_pLobbyScene.m_pSelectCharacter.m_iDesireId != 0)
        {
            m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Face").GetComponent<UISprite>().spriteName = "thumbnail_" + CharacterManager.GetInst().GetFaceData(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iFaceId).m_strCitizenResName + "_angry";
        }
        else if (CharacterManager.GetInst().GetNowHappinessRate(m_pLobbyScene.m_pSelectCharacter) <= int.Parse(GlobalManager.GetInst().GetConstValue("SAD_HAPPINESS")))
        {
            m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Face").GetComponent<UISprite>().spriteName = "thumbnail_" + CharacterManager.GetInst().GetFaceData(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iFaceId).m_strCitizenResName + "_sad";
        }
        else
        {
            m_pBackGroundBack.transform.Find("CharacterInfo/CitizenImg/Face").GetComponent<UISprite>().spriteName = "thumbnail_" + CharacterManager.GetInst().GetFaceData(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iFaceId).m_strCitizenResName + "_happy";
        }

        // The happiness icon checks only the threshold. A citizen with a desire but a high rate
        // shows an angry face with a smiling icon.
        if (CharacterManager.GetInst().GetNowHappinessRate(m_pLobbyScene.m_pSelectCharacter) <= int.Parse(GlobalManager.GetInst().GetConstValue("SAD_HAPPINESS")))
        {
            m_pBackGroundBack.transform.Find("CharacterInfo/Happiness/Img").GetComponent<UISprite>().spriteName = "lobby_icon_happy_bad";
        }
        else
        {
            m_pBackGroundBack.transform.Find("CharacterInfo/Happiness/Img").GetComponent<UISprite>().spriteName = "lobby_icon_happy_smile";
        }
    }

    /// <summary>
    /// Each slider is the stat divided by its configured maximum. For example, Con 12 with
    /// ABILITY_CON_MAX "20" gives 0.6 and the label "12/20".
    /// </summary>
    private void CharacterAbilitySet()
    {
        m_pBackGroundBack.transform.Find("CharacterInfo/AbilityGrid/Con/Slider").GetComponent<UISlider>().value = m_pLobbyScene.m_pSelectCharacter.GetCon() / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_CON_MAX")); 
        m_pBackGroundBack.transform.Find("CharacterInfo/AbilityGrid/Dex/Slider").GetComponent<UISlider>().value = m_pLobbyScene.m_pSelectCharacter.GetDex() / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_DEX_MAX")); 
        m_pBackGroundBack.transform.Find("CharacterInfo/AbilityGrid/Str/Slider").GetComponent<UISlider>().value = m_pLobbyScene.m_pSelectCharacter.GetStr() / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_STR_MAX"));
        m_pBackGroundBack.transform.Find("CharacterInfo/AbilityGrid/Luck/Slider").GetComponent<UISlider>().value = m_pLobbyScene.m_pSelectCharacter.GetLuck() / float.Parse(GlobalManager.GetInst().GetConstValue("ABILITY_LUCK_MAX")); 

        m_pBackGroundBack.transform.Find("CharacterInfo/AbilityGrid/Con/Label").GetComponent<UILabel>().text = m_pLobbyScene.m_pSelectCharacter.GetCon() + "/" + GlobalManager.GetInst().GetConstValue("ABILITY_CON_MAX"); 
        m_pBackGroundBack.transform.Find("CharacterInfo/AbilityGrid/Dex/Label").GetComponent<UILabel>().text = m_pLobbyScene.m_pSelectCharacter.GetDex() + "/" + GlobalManager.GetInst().GetConstValue("ABILITY_DEX_MAX"); 
        m_pBackGroundBack.transform.Find("CharacterInfo/AbilityGrid/Str/Label").GetComponent<UILabel>().text = m_pLobbyScene.m_pSelectCharacter.GetStr() + "/" + GlobalManager.GetInst().GetConstValue("ABILITY_STR_MAX"); 
        m_pBackGroundBack.transform.Find("CharacterInfo/AbilityGrid/Luck/Label").GetComponent<UILabel>().text = m_pLobbyScene.m_pSelectCharacter.GetLuck() + "/" + GlobalManager.GetInst().GetConstValue("ABILITY_LUCK_MAX"); 
        
    }

    /// <summary>
    /// Resets all three slots to default sprites, frames, hidden locks and cleared upgrade icons,
    /// then fills in each equipped slot. In ChallengeExplore every lock is shown first and then
    /// cleared only on slots whose equipped serial equals the map's challenge item. GameStartBtn
    /// uses that same comparison to decide whether the challenge can start.
    /// </summary>
    private void CharacterItemSet()
    {
        m_pBackGroundBack.transform.Find("Mask/Img").GetComponent<UISprite>().spriteName = "inven_default_mask";
        m_pBackGroundBack.transform.Find("Suit/Img").GetComponent<UISprite>().spriteName = "inven_default_clothing";
        m_pBackGroundBack.transform.Find("Bot/Img").GetComponent<UISprite>().spriteName = "inven_default_bot";

        m_pBackGroundBack.transform.Find("Suit").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox_etc";
        m_pBackGroundBack.transform.Find("Mask").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox_etc";
        m_pBackGroundBack.transform.Find("Bot").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox_etc";

        m_pBackGroundBack.transform.Find("Mask/Lock").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("Suit/Lock").gameObject.SetActive(false);
        m_pBackGroundBack.transform.Find("Bot/Lock").gameObject.SetActive(false);

        // Passing null clears any upgrade marker left from a previously shown citizen. An equipped
        // slot then passes its item below.
        PublicFunction.IconSetting_Upgrade(null, m_pBackGroundBack.transform.Find("Suit").gameObject);
        PublicFunction.IconSetting_Upgrade(null, m_pBackGroundBack.transform.Find("Mask").gameObject);
        PublicFunction.IconSetting_Upgrade(null, m_pBackGroundBack.transform.Find("Bot").gameObject);

        if (m_ePanelState == PanelState.ChallengeExplore)
        {
            m_pBackGroundBack.transform.Find("Mask/Lock").gameObject.SetActive(true);
            m_pBackGroundBack.transform.Find("Suit/Lock").gameObject.SetActive(true);
            m_pBackGroundBack.transform.Find("Bot/Lock").gameObject.SetActive(true);
        }

        // Reads the item through GetEquipItem once GetEquipItemData is non-null. The block relies
        // on both accessors agreeing that the slot is filled.
        if (m_pLobbyScene.m_pSelectCharacter.GetEquipItemData((int)ItemManager.ePartType.eSuit) != null)
        {
            ItemManager.Item equipItem = m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eSuit);
            // Grades other than normal, rare and unique keep the "etc" frame set above.
            if (equipItem.tableData.m_iGrade == (int)ItemManager.eGradeType.eNormal)
            {
                m_pBackGroundBack.transform.Find("Suit").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox";
            }
            else if (equipItem.tableData.m_iGrade == (int)ItemManager.eGradeType.eRare)
            {
                m_pBackGroundBack.transform.Find("Suit").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox_rare";
            }
            else if (equipItem.tableData.m_iGrade == (int)ItemManager.eGradeType.eUnique)
            {
                m_pBackGroundBack.transform.Find("Suit").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox_uniq";
            }
            // Icon names use a different prefix per slot: "inven_" for the suit, "inven_mask_" for
            // the mask and "inven_pet_" for the bot.
            m_pBackGroundBack.transform.Find("Suit/Img").GetComponent<UISprite>().spriteName = "inven_" + equipItem.tableData.m_strResName;

            if (m_ePanelState == PanelState.ChallengeExplore && MapManager.GetInst().GetNowSelectMap().m_iChallengeSuit == equipItem.m_iSrl)
            {
                m_pBackGroundBack.transform.Find("Suit/Lock").gameObject.SetActive(false);
            }

            PublicFunction.IconSetting_Upgrade(m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eSuit), m_pBackGroundBack.transform.Find("Suit").gameObject);
        }

        if (m_pLobbyScene.m_pSelectCharacter.GetEquipItemData((int)ItemManager.ePartType.eMask) != null)
        {
            ItemManager.Item equipItem = m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eMask);
            if (equipItem.tableData.m_iGrade == (int)ItemManager.eGradeType.eNormal)
            {
                m_pBackGroundBack.transform.Find("Mask").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox";
            }
            else if (equipItem.tableData.m_iGrade == (int)ItemManager.eGradeType.eRare)
            {
                m_pBackGroundBack.transform.Find("Mask").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox_rare";
            }
            else if (equipItem.tableData.m_iGrade == (int)ItemManager.eGradeType.eUnique)
            {
                m_pBackGroundBack.transform.Find("Mask").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox_uniq";
            }
            m_pBackGroundBack.transform.Find("Mask/Img").GetComponent<UISprite>().spriteName = "inven_mask_" + equipItem.tableData.m_strResName;

            if (m_ePanelState == PanelState.ChallengeExplore && MapManager.GetInst().GetNowSelectMap().m_iChallengeMask == equipItem.m_iSrl)
            {
                m_pBackGroundBack.transform.Find("Mask/Lock").gameObject.SetActive(false);
            }

            PublicFunction.IconSetting_Upgrade(m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eMask), m_pBackGroundBack.transform.Find("Mask").gameObject);
        }

        if (m_pLobbyScene.m_pSelectCharacter.GetEquipItemData((int)ItemManager.ePartType.eBot) != null)
        {
            ItemManager.Item equipItem = m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eBot);
            if (equipItem.tableData.m_iGrade == (int)ItemManager.eGradeType.eNormal)
            {
                m_pBackGroundBack.transform.Find("Bot").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox";
            }
            else if (equipItem.tableData.m_iGrade == (int)ItemManager.eGradeType.eRare)
            {
                m_pBackGroundBack.transform.Find("Bot").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox_rare";
            }
            else if (equipItem.tableData.m_iGrade == (int)ItemManager.eGradeType.eUnique)
            {
                m_pBackGroundBack.transform.Find("Bot").GetComponent<UIButton>().normalSprite = "lobby_content_profilebox_uniq";
            }
            m_pBackGroundBack.transform.Find("Bot/Img").GetComponent<UISprite>().spriteName = "inven_pet_" + equipItem.tableData.m_strResName;

            if (m_ePanelState == PanelState.ChallengeExplore && MapManager.GetInst().GetNowSelectMap().m_iChallengeBot == equipItem.m_iSrl)
            {
                m_pBackGroundBack.transform.Find("Bot/Lock").gameObject.SetActive(false);
            }

            PublicFunction.IconSetting_Upgrade(m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eBot), m_pBackGroundBack.transform.Find("Bot").gameObject);
        }
    }

    /// <summary>
    /// The label text comes from CharacterManager. A citizen with no floor assignment gets the
    /// residence icon if it appears in the explore wait list, and the walk icon otherwise. An
    /// assigned citizen gets an icon chosen by room type. Types not matched below leave the sprite
    /// as it was.
    /// </summary>
    private void CharacterStateSet()
    {
        m_pBackGroundBack.transform.Find("StateLabel").GetComponent<UILabel>().text = CharacterManager.GetInst().GetNowCharacterState(m_pLobbyScene.m_pSelectCharacter);

        if (RoomManager.GetInst().GetIsCharacterFloorData(m_pLobbyScene.m_pSelectCharacter.m_iId) == null)
        {
            // Starts true and flips to false when the citizen's id is found in the wait list. The
            // name reads backwards: false selects the residence icon.
            bool isWait = true;

            for (int i = 0; i < PlayerManager.GetInst().m_lExploreWaitList.Count; i++)
            {
                if (PlayerManager.GetInst().m_lExploreWaitList[i].m_iId == m_pLobbyScene.m_pSelectCharacter.m_iId)
                {
                    isWait = false;
                }
            }

            if (isWait)
            {
                m_pBackGroundBack.transform.Find("StateSprite").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_walk";
            }
            else
            {
                m_pBackGroundBack.transform.Find("StateSprite").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_residence";
            }
        }
        else
        {
            int roomId = RoomManager.GetInst().GetIsCharacterFloorData(m_pLobbyScene.m_pSelectCharacter.m_iId).m_iShelterRoomId;
            RoomManager.RoomsData workingRoomData = RoomManager.GetInst().GetRoomData(roomId);

            // Type 2 appends the room's m_iTypeKind to the icon name. The Gate case compares
            // against the RoomManager enum rather than a literal.
            if (workingRoomData.m_iType == 1)
            {
                m_pBackGroundBack.transform.Find("StateSprite").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_room";
            }
            else if (workingRoomData.m_iType == 2)
            {
                m_pBackGroundBack.transform.Find("StateSprite").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_" + workingRoomData.m_iTypeKind;
            }

            else if (workingRoomData.m_iType == (int)RoomManager.RoomType.Gate)
            {
                m_pBackGroundBack.transform.Find("StateSprite").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_bunkergate";
            }
            else if (workingRoomData.m_iType == 5)
            {
                m_pBackGroundBack.transform.Find("StateSprite").GetComponent<UISprite>().spriteName = "lobby_icon_facilities_workshop";
            }
        }
    }

    /// <summary>
    /// Shows the desire section only for a nonzero desire id, with its title, body and the ruby
    /// cost on the clear button.
    /// </summary>
    private void CharacterDesireSet()
    {
        if (m_pLobbyScene.m_pSelectCharacter.m_iDesireId != 0)
        {
            m_pDesireBack.SetActive(true);
            m_pDesireBack.transform.Find("Title").GetComponent<UILabel>().text = CharacterManager.GetInst().GetDesireTitleText(m_pLobbyScene.m_pSelectCharacter.m_iDesireId);
            m_pDesireBack.transform.Find("Body").GetComponent<UILabel>().text = CharacterManager.GetInst().GetDesireBodyText(m_pLobbyScene.m_pSelectCharacter.m_iDesireId);
            m_pDesireBack.transform.Find("DesireClearBtn/Label").GetComponent<UILabel>().text = CharacterManager.GetInst().GetDesire(m_pLobbyScene.m_pSelectCharacter.m_iDesireId).m_iAccelRuby.ToString();
        }
    }

    /// <summary>
    /// The clear button's label is inside m_pDesireBack, which CharacterDesireSet shows only for a
    /// nonzero desire id. With enough rubies a DesireClear confirmation opens; otherwise a
    /// lack-of-ruby notice opens.
    /// </summary>
    public void DesireClearBtn()
    {
        int needPrice = CharacterManager.GetInst().GetDesire(m_pLobbyScene.m_pSelectCharacter.m_iDesireId).m_iAccelRuby;
        if (PlayerManager.GetInst().GetRuby() >= needPrice)
        {
            m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("DESIRE_CLEAR", needPrice.ToString()), UI_OkCancel.State.DesireClear, true);
        }
        else
        {
            m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("LACK_RUBY"), UI_Ok.State.Normal, false);
        }
    }

    /// <summary>
    /// Hides the panel and backdrop without returning to any list, unlike ClosePanel.
    /// </summary>
    public void OnlyClosePanel()
    {
        m_pLobbyScene.m_pBlackBG.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns to the list that matches how the panel was opened. Auto-explore and invasion reuse
    /// their list panels' current states. DirectSelect and ChangeCitizen have no branch, so they
    /// only close.
    /// </summary>
    public void ClosePanel()
    {
        m_pLobbyScene.m_pBlackBG.SetActive(false);
        this.gameObject.SetActive(false);

        if (m_ePanelState == PanelState.ListSelect)
        {
            m_pLobbyScene.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.AllShow, false);
        }
        else if (m_ePanelState == PanelState.ExploreSelect)
        {
            m_pLobbyScene.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.ExploreStart, false);
        }
        else if (m_ePanelState == PanelState.InvasionSelect)
        {
            m_pLobbyScene.OpenOccuatpionCitizenListPanel(m_pLobbyScene.m_pOccupationCitizenListPanel.GetComponent<LobbyScene_OccuaptionCitizenPanel>().GetPanelState());
        }
        else if (m_ePanelState == PanelState.AutoExpore)
        {
            m_pLobbyScene.OpenAutoExploreCitizenListPanel(m_pLobbyScene.m_pAutoExploreCitizenListPanel.GetComponent<LobbyScene_AutoExploreCitizenListPanel>().GetPanelState(), false);
        }
        else if (m_ePanelState == PanelState.ChallengeExplore)
        {
            m_pLobbyScene.OpenChallengeCitizenListPanel();
        }
        else if (m_ePanelState == PanelState.InfinityTower)
        {
            m_pLobbyScene.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.InfinityTower, false);
        }
        else if (m_ePanelState == PanelState.Workshop)
        {
            m_pLobbyScene.OpenCitizenListPanel(LobbyScene_CitizenListPanel.PanelState.Workshop, false);
        }
    }

    /// <summary>
    /// Unity calls Update only while this GameObject is active, so the per-second refresh stops
    /// whenever the panel is closed.
    /// </summary>
    void Update()
    {
        m_fSecondTimer += Time.deltaTime;

        if (m_fSecondTimer >= 1)
        {
            SecondUpdate();

            m_fSecondTimer = 0;
        }
    }

    /// <summary>
    /// In Workshop mode the panel closes only if a suit is equipped and the workshop accepts it.
    /// The item and citizen id go to the workshop, and otherwise the panel stays open and nothing
    /// happens. In every other mode the panel closes and opens the suit list. The mask and bot
    /// handlers below follow the same pattern for their slots.
    /// </summary>
    public void OpenCharacterInfoSuit()
    {
        if (m_ePanelState == PanelState.Workshop)
        {
            if (m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eSuit) != null)
            {
                if (m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().IsPossibleTarget(m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eSuit)))
                {
                    m_pLobbyScene.m_pBlackBG.SetActive(false);
                    this.gameObject.SetActive(false);

                    m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().SetTargetEquip(m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eSuit), false, m_pLobbyScene.m_pSelectCharacter.m_iId);
                    m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().OpenPanel(false);
                }
            }

            // Returning here keeps Workshop mode from falling through to the equip-list path, even
            // when the item was rejected.
            return;
        }

        m_pLobbyScene.m_pBlackBG.SetActive(false);
        this.gameObject.SetActive(false);
        m_pLobbyScene.OpenEquipItemListPanel(LobbyScene_EquipItemPanel.PanelState.Suit);
    }

    public void OpenCharacterInfoMask()
    {
        if (m_ePanelState == PanelState.Workshop)
        {
            if (m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eMask) != null)
            {
                if (m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().IsPossibleTarget(m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eMask)))
                {
                    m_pLobbyScene.m_pBlackBG.SetActive(false);
                    this.gameObject.SetActive(false);

                    m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().SetTargetEquip(m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eMask), false, m_pLobbyScene.m_pSelectCharacter.m_iId);
                    m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().OpenPanel(false);
                }
            }

            return;
        }

        m_pLobbyScene.m_pBlackBG.SetActive(false);
        this.gameObject.SetActive(false);
        m_pLobbyScene.OpenEquipItemListPanel(LobbyScene_EquipItemPanel.PanelState.Mask);
    }

    public void OpenCharacterInfoBot()
    {
        if (m_ePanelState == PanelState.Workshop)
        {
            if (m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eBot) != null)
            {
                if (m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().IsPossibleTarget(m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eBot)))
                {
                    m_pLobbyScene.m_pBlackBG.SetActive(false);
                    this.gameObject.SetActive(false);

                    m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().SetTargetEquip(m_pLobbyScene.m_pSelectCharacter.GetEquipItem((int)ItemManager.ePartType.eBot), false, m_pLobbyScene.m_pSelectCharacter.m_iId);
                    m_pLobbyScene.m_pWorkshopPanel.GetComponent<LobbyScene_WorkshopPanel>().OpenPanel(false);
                }
            }

            return;
        }

        m_pLobbyScene.m_pBlackBG.SetActive(false);
        this.gameObject.SetActive(false);
        m_pLobbyScene.OpenEquipItemListPanel(LobbyScene_EquipItemPanel.PanelState.Bot);
    }

    /// <summary>
    /// Refreshes only HP and EXP, using the same progress formula as CharacterInfoSet. The HP label
    /// truncates both values to whole numbers.
    /// </summary>
    private void SecondUpdate()
    {
        if (m_pLobbyScene == null)
            return;

        if (m_pLobbyScene.m_pSelectCharacter != null)
        {
            float nowHp = CharacterManager.GetInst().GetNowHp(m_pLobbyScene.m_pSelectCharacter);
            float maxHp = CharacterManager.GetInst().GetMaxHp(m_pLobbyScene.m_pSelectCharacter);

            m_pBackGroundBack.transform.Find("CharacterInfo/Hp/Slider").GetComponent<UISlider>().value = nowHp / maxHp;
            m_pBackGroundBack.transform.Find("CharacterInfo/Hp/Label").GetComponent<UILabel>().text = (int)nowHp + " / " + (int)maxHp;


            int nowLevel = CharacterManager.GetInst().GetCitizenLevelByExp(m_pLobbyScene.m_pSelectCharacter.GetExp());
            int preExp = (CharacterManager.GetInst().GetCitizenLevelData(nowLevel - 1) == null) ? 0 : (CharacterManager.GetInst().GetCitizenLevelData(nowLevel - 1).m_iNextExp);
            float prog = (CharacterManager.GetInst().GetNowExp(m_pLobbyScene.m_pSelectCharacter) - preExp) / ((float)CharacterManager.GetInst().GetCitizenLevelData(nowLevel).m_iNextExp - preExp);

            m_pBackGroundBack.transform.Find("CharacterInfo/Exp/Slider").GetComponent<UISlider>().value = prog;
        }
    }

    /// <summary>
    /// Lets other panels see which mode this panel was opened in.
    /// </summary>
    public PanelState GetPanelState()
    {
        return m_ePanelState;
    }

    /// <summary>
    /// Breaks happiness into rows. Base comes from BASIC_HAPPINESS. The job bonus applies only when
    /// the citizen's room lists its job as the related job, and the room bonus comes from the
    /// room's current level; both stay 0 for a citizen with no floor assignment. A negative value
    /// on a row shows the bad icon.
    /// </summary>
    public void OpenHappinessInfo()
    {
        m_pHappinessInfoBack.SetActive(true);
        CharacterManager.CharacterOwn characterOwn = m_pLobbyScene.m_pSelectCharacter;
        if (CharacterManager.GetInst().GetNowHappinessRate(characterOwn) <= int.Parse(GlobalManager.GetInst().GetConstValue("SAD_HAPPINESS")))
        {
            m_pHappinessInfoBack.transform.Find("TotalHappy").GetComponent<UISprite>().spriteName = "lobby_icon_happy_bad";
        }
        else
        {
            m_pHappinessInfoBack.transform.Find("TotalHappy").GetComponent<UISprite>().spriteName = "lobby_icon_happy_smile";
        }
        m_pHappinessInfoBack.transform.Find("TotalHappy/Label").GetComponent<UILabel>().text = CharacterManager.GetInst().GetNowHappinessRate(characterOwn) + "%";

        m_pHappinessInfoBack.transform.Find("Grid/LiveHappy/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HAPPINESS_LIVE_PLUS") + " +" + GlobalManager.GetInst().GetConstValue("BASIC_HAPPINESS") + "%";

        int relationPlus = 0;
        int roomPlus = 0;
        if (RoomManager.GetInst().GetIsCharacterFloorData(characterOwn.m_iId) != null)
        {
            int roomId = RoomManager.GetInst().GetIsCharacterFloorData(characterOwn.m_iId).m_iShelterRoomId;
            if (RoomManager.GetInst().GetRoomData(roomId).m_iRelationJobId == characterOwn.m_pData.m_iJobId)
            {
                relationPlus = RoomManager.GetInst().GetRoomData(roomId).m_iPlusHappiness;
            }

            RoomManager.RoomFloorData roomFloorData = RoomManager.GetInst().GetIsCharacterFloorData(characterOwn.m_iId);
            roomPlus = RoomManager.GetInst().GetRoomNowLevelData(roomFloorData).m_iPlusHappiness;
        }

        if (relationPlus < 0)
        {
            m_pHappinessInfoBack.transform.Find("Grid/JobHappy").GetComponent<UISprite>().spriteName = "lobby_icon_happy_bad";
        }
        else
        {
            m_pHappinessInfoBack.transform.Find("Grid/JobHappy").GetComponent<UISprite>().spriteName = "lobby_icon_happy_smile";
        }
        // The "+" is always prepended, so a negative bonus of -5 reads " +-5%".
        m_pHappinessInfoBack.transform.Find("Grid/JobHappy/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HAPPINESS_JOB_PLUS") + " +" + relationPlus + "%";

        if (roomPlus < 0)
        {
            m_pHappinessInfoBack.transform.Find("Grid/RoomHappy").GetComponent<UISprite>().spriteName = "lobby_icon_happy_bad";
        }
        else
        {
            m_pHappinessInfoBack.transform.Find("Grid/RoomHappy").GetComponent<UISprite>().spriteName = "lobby_icon_happy_smile";
        }
        m_pHappinessInfoBack.transform.Find("Grid/RoomHappy/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HAPPINESS_ROOM_PLUS") + " +" + roomPlus + "%";

        int hpPlus = 0;
        hpPlus = CharacterManager.GetInst().GetPlusHappinessByHp(characterOwn);

        if (hpPlus < 0)
        {
            m_pHappinessInfoBack.transform.Find("Grid/HpHappy").GetComponent<UISprite>().spriteName = "lobby_icon_happy_bad";
        }
        else
        {
            m_pHappinessInfoBack.transform.Find("Grid/HpHappy").GetComponent<UISprite>().spriteName = "lobby_icon_happy_smile";
        }
        m_pHappinessInfoBack.transform.Find("Grid/HpHappy/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HAPPINESS_HP_PLUS") + " +" + hpPlus + "%";

        int desirePlus = 0;
        if (characterOwn.m_iDesireId != 0)
        {
            // Mathf.Abs makes the desire's stored sign irrelevant. Both -15 and 15 display as "
            // -15%".
            desirePlus = Mathf.Abs(CharacterManager.GetInst().GetDesire(characterOwn.m_iDesireId).m_iPlusHappiness);
        }

        m_pHappinessInfoBack.transform.Find("Grid/DesireHappy/Label").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("HAPPINESS_DESIRE_PLUS") + " -" + desirePlus + "%";
    }

    public void CloseHappinessInfo()
    {
        m_pHappinessInfoBack.SetActive(false);
    }

    /// <summary>
    /// Clears the input each time so an earlier attempt does not carry over, and shows the current
    /// name for reference.
    /// </summary>
    public void OpenChangeName()
    {
        m_pChangeNameBack.SetActive(true);
        m_pChangeNameBack.transform.Find("ChangeName").GetComponent<UIInput>().value = string.Empty;
        m_pChangeNameBack.transform.Find("NowName").GetComponent<UILabel>().text = m_pLobbyScene.m_pSelectCharacter.m_pData.m_strName;
    }

    public void CloseChangeName()
    {
        m_pChangeNameBack.SetActive(false);
    }

    public void ChangeNameBtn()
    {
        UIInput input = m_pChangeNameBack.transform.Find("ChangeName").GetComponent<UIInput>();
        // Sends the raw input value for the selected citizen. OnNameInputed is what trims
        // over-wide names before this point.
        m_pLobbyScene.m_pLobbyWebRequest.ChangeCharacterName(m_pLobbyScene.m_pSelectCharacter.m_iId, input.value);
    }

    /// <summary>
    /// Resets the fail count to 0 each time the sub-panel opens, so the success-rate bonus never
    /// carries from one session to the next. Then it shows the info view.
    /// </summary>
    public void OpenLevelUp()
    {
        m_pLevelUpBack.SetActive(true);
        PlayerManager.GetInst().m_iLevelUpFailCount = 0;
        UpdateLevelUpInfoCount(false);
    }

    /// <summary>
    /// After a result, the sub-panel closes at the last level and returns to the info view
    /// otherwise.
    /// </summary>
    public void LevelUpResultOkBtn()
    {
        // 마지막 레벨일 경우 능력치 강화 창 종료
        if (CharacterManager.GetInst().IsLastLevel(m_pLobbyScene.m_pSelectCharacter.GetExp()))
        {
            CloseLevelUp();
        }
        // 마지막 레벨이 아닐 경우 능력치 강화 창 갱신
        else
        {
            UpdateLevelUpInfoCount(false);
        }
    }

    /// <summary>
    /// Destroys any cure effect left by a previous result and hides both views, then rebuilds the
    /// portrait the same way CharacterThumbnailSet does, including the face rule. isResult true
    /// shows the result view with a new effect, a title and a scale pop. false shows the info view
    /// with levels, success rate, fail count and gold cost.
    /// </summary>
    public void UpdateLevelUpInfoCount(bool isResult)
    {
        Transform cureEffect = transform.Find("LevelUpBack/CitizenImg/CureEffect(Clone)");
        if (cureEffect != null)
        {
            Destroy(cureEffect.gameObject);
        }

        m_pLevelUpBack.transform.Find("Info").gameObject.SetActive(false);
        m_pLevelUpBack.transform.Find("Result").gameObject.SetActive(false);

        m_pLevelUpBack.transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox";
        if (m_pLobbyScene.m_pSelectCharacter.m_pData.m_iRareType == 2)
        {
            m_pLevelUpBack.transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_rare";
        }
        else if (m_pLobbyScene.m_pSelectCharacter.m_pData.m_iRareType == 3)
        {
            m_pLevelUpBack.transform.Find("CitizenImg").GetComponent<UISprite>().spriteName = "lobby_content_profilebox_uniq";
        }

        string isWoman = "";
        if (m_pLobbyScene.m_pSelectCharacter.m_pData.m_iSexType == 2)
        {
            isWoman = "_w";
        }
        m_pLevelUpBack.transform.Find("CitizenImg/Body").GetComponent<UISprite>().spriteName = PublicFunction.GetCharacterSkinName(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iSkinColorId, m_pLobbyScene.m_pSelectCharacter.m_pData.m_iSexType, m_pLobbyScene.m_pSelectCharacter.m_pData.m_iGrade);

        m_pLevelUpBack.transform.Find("CitizenImg/Hair").gameObject.SetActive(false);
        if (m_pLobbyScene.m_pSelectCharacter.m_pData.m_iHairId != 0)
        {
            m_pLevelUpBack.transform.Find("CitizenImg/Hair").gameObject.SetActive(true);
            if (m_pLobbyScene.m_pSelectCharacter.m_pData.m_iGrade == 1)
            {
                m_pLevelUpBack.transform.Find("CitizenImg/Hair").GetComponent<UISprite>().spriteName = "thumbnail_mu_hair_" + CharacterManager.GetInst().GetHairData(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iHairId).m_strMutationResName;
            }
            else
            {
                m_pLevelUpBack.transform.Find("CitizenImg/Hair").GetComponent<UISprite>().spriteName = "thumbnail_hair_" + CharacterManager.GetInst().GetHairData(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iHairId).m_strCitizenResName;
            }
        }
        UISprite maskSprite = m_pLevelUpBack.transform.Find("CitizenImg/Mask").GetComponent<UISprite>();
        UISprite suitSprite = m_pLevelUpBack.transform.Find("CitizenImg/Suit").GetComponent<UISprite>();

        PublicFunction.SetEquipItemSprite(m_pLobbyScene.m_pSelectCharacter.m_lEquipItem, maskSprite, suitSprite, isWoman);

        if (m_pLobbyScene.m_pSelectCharacter.m_iDesireId != 0)
        {
            m_pLevelUpBack.transform.Find("CitizenImg/Face").GetComponent<UISprite>().spriteName = "thumbnail_" + CharacterManager.GetInst().GetFaceData(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iFaceId).m_strCitizenResName + "_angry";
        }
        else if (CharacterManager.GetInst().GetNowHappinessRate(m_pLobbyScene.m_pSelectCharacter) <= int.Parse(GlobalManager.GetInst().GetConstValue("SAD_HAPPINESS")))
        {
            m_pLevelUpBack.transform.Find("CitizenImg/Face").GetComponent<UISprite>().spriteName = "thumbnail_" + CharacterManager.GetInst().GetFaceData(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iFaceId).m_strCitizenResName + "_sad";
        }
        else
        {
            m_pLevelUpBack.transform.Find("CitizenImg/Face").GetComponent<UISprite>().spriteName = "thumbnail_" + CharacterManager.GetInst().GetFaceData(m_pLobbyScene.m_pSelectCharacter.m_pData.m_iFaceId).m_strCitizenResName + "_happy";
        }

        if (isResult)
        {
            m_pLevelUpBack.transform.Find("Result").gameObject.SetActive(true);

            // The effect is parented under the level-up portrait, where the next call to this
            // method finds it by its "(Clone)" name and destroys it.
            GameObject effect = Instantiate(ResourcesManager.GetInst().GetEffectResources("CureEffect")) as GameObject;
            effect.transform.parent = m_pLevelUpBack.transform.Find("CitizenImg");
            effect.transform.localPosition = new Vector3(0f, 0f, 0f);

            // 마지막 레벨
            if (CharacterManager.GetInst().IsLastLevel(m_pLobbyScene.m_pSelectCharacter.GetExp()))
            {
                m_pLevelUpBack.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("MAX_LEVEL");
            }
            else
            {
                m_pLevelUpBack.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LEVELUP_SUCCESS");
            }

            m_pLevelUpBack.transform.Find("Result/NowLevel").GetComponent<UILabel>().text = "Lv." + CharacterManager.GetInst().GetCitizenLevelByExp(m_pLobbyScene.m_pSelectCharacter.GetExp());

            // Kills an unfinished pop before starting a new one. The sprite is scaled to 0, grows
            // to 1 over 0.5 s, and the final callback kills the sequence.
            if (m_pLevelEffectSeq != null)
            {
                if (m_pLevelEffectSeq.IsPlaying())
                {
                    m_pLevelEffectSeq.Kill(false);
                }
            }

            m_pLevelEffectSeq = DOTween.Sequence();
            m_pLevelUpBack.transform.Find("Result/Sprite").transform.localScale = new Vector3(0f, 0f, 0f);
            m_pLevelEffectSeq.Append(m_pLevelUpBack.transform.Find("Result/Sprite").DOScale(1f, 0.5f));
            m_pLevelEffectSeq.AppendCallback(() =>
            {
                m_pLevelEffectSeq.Kill(false);
            });
            m_pLevelEffectSeq.Play();
        }
        else
        {
            m_pLevelUpBack.transform.Find("Info").gameObject.SetActive(true);
            int nowLevel = CharacterManager.GetInst().GetCitizenLevelByExp(m_pLobbyScene.m_pSelectCharacter.GetExp());
            CharacterManager.CitizenLevelData levelData = CharacterManager.GetInst().GetCitizenLevelData(nowLevel);
            // Reads the row after the current level. When it is missing, the next-level label
            // shows "MAX".
            CharacterManager.CitizenLevelData nextLevelData = CharacterManager.GetInst().GetCitizenLevelData(nowLevel + 1);

            m_pLevelUpBack.transform.Find("Info/NowLevel").GetComponent<UILabel>().text = "Lv." + (nowLevel);
            if (nextLevelData != null)
            {
                m_pLevelUpBack.transform.Find("Info/NextLevel").GetComponent<UILabel>().text = "Lv." + nextLevelData.m_iLevel;
            }
            else
            {
                m_pLevelUpBack.transform.Find("Info/NextLevel").GetComponent<UILabel>().text = "MAX";
            }

            // Success rate is the basic rate plus the fail count times the per-failure bonus. For
            // example, a basic 50, a bonus of 5 and 2 failures give a plusRate of 10, shown as
            // "60%" with "(+10%)".
            int plusRate = PlayerManager.GetInst().m_iLevelUpFailCount * int.Parse(GlobalManager.GetInst().GetConstValue("LEVEL_UP_PLUS_RATE"));

            m_pLevelUpBack.transform.Find("Info/SuccessRate").GetComponent<UILabel>().text = (plusRate + int.Parse(GlobalManager.GetInst().GetConstValue("LEVEL_UP_BASIC_RATE"))) + "%";
            m_pLevelUpBack.transform.Find("Info/FailCount").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("FAIL_COUNT", PlayerManager.GetInst().m_iLevelUpFailCount + "");
            m_pLevelUpBack.transform.Find("Info/FailPlusRate").GetComponent<UILabel>().text = "(+" + plusRate + "%)";

            // With no failures, the title is the plain level-up text and both fail rows are
            // hidden. After any failure, the title switches to the failure text and both rows
            // appear.
            if (PlayerManager.GetInst().m_iLevelUpFailCount == 0)
            {
                m_pLevelUpBack.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LEVELUP");
                m_pLevelUpBack.transform.Find("Info/FailCount").gameObject.SetActive(false);
                m_pLevelUpBack.transform.Find("Info/FailPlusRate").gameObject.SetActive(false);
            }
            else
            {
                m_pLevelUpBack.transform.Find("Title").GetComponent<UILabel>().text = LanguageManager.GetInst().GetText("LEVELUP_FAIL");
                m_pLevelUpBack.transform.Find("Info/FailCount").gameObject.SetActive(true);
                m_pLevelUpBack.transform.Find("Info/FailPlusRate").gameObject.SetActive(true);
            }

            // The cost comes from the current level's row, the same row LevelUpBtn checks gold
            // against.
            m_pLevelUpBack.transform.Find("Info/LevelUpBtn/Label").GetComponent<UILabel>().text = levelData.m_iLevelUpGold + "";
        }
    }

    /// <summary>
    /// Once any attempt in this session has failed, closing asks for confirmation through a
    /// LevelUpClose dialog, since the accumulated bonus resets on the next OpenLevelUp.
    /// </summary>
    public void CloseLevelUpBtn()
    {
        // 한번이라도 실패할 경우 닫을 떄 알림
        if (PlayerManager.GetInst().m_iLevelUpFailCount != 0)
        {
            m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LEVELUP_CLOSE"), UI_OkCancel.State.LevelUpClose, true);
        }
        else
        {
            CloseLevelUp();
        }
    }

    /// <summary>
    /// Only the sub-panel is hidden; the info panel under it stays open. The dim backdrop is turned
    /// back on here, while the other close paths turn it off.
    /// </summary>
    public void CloseLevelUp()
    {
        m_pLobbyScene.m_pBlackBG.SetActive(true);
        m_pLevelUpBack.SetActive(false);
    }

    /// <summary>
    /// The current level's row holds the cost to go up from it. The
    /// server request carries the failure count so the same success bonus is applied there.
    /// </summary>
    public void LevelUpBtn()
    {
        int nowLevel = CharacterManager.GetInst().GetCitizenLevelByExp(m_pLobbyScene.m_pSelectCharacter.GetExp());
        CharacterManager.CitizenLevelData levelData = CharacterManager.GetInst().GetCitizenLevelData(nowLevel);
        if (PlayerManager.GetInst().GetGold() >= levelData.m_iLevelUpGold)
        {
            m_pLobbyScene.m_pLobbyWebRequest.GoldLevelUp(m_pLobbyScene.m_pSelectCharacter.m_iId, PlayerManager.GetInst().m_iLevelUpFailCount);
        }
        else
        {
            // This GoMarket prompt carries only the Gold tab value, without the State entry that
            // RpCureBtn adds.
            JsonObjectCollection jsonCollection = new JsonObjectCollection();
            jsonCollection.Add(new JsonStringValue("TapType", "Gold"));
            m_pLobbyScene.OpenOkCancelPanel(LanguageManager.GetInst().GetText("LACK_GOLD_GO_MARKET"), UI_OkCancel.State.GoMarket, true, jsonCollection);
        }
    }

    /// <summary>
    /// Counts every character of grade 2 in the player's list, including the selected one.
    /// ChangeCitizen always offers the wait-citizen banish dialog, whatever the count or lock.
    /// Other modes need more than one such character and an unlocked citizen. With exactly one
    /// grade-2 character, CITIZEN_MINIMUM is shown.
    /// </summary>
    public void KickBtn()
    {
        int baseCitizenCount = 0;
        for (int i = 0; i < PlayerManager.GetInst().m_lCharacterList.Count; i++)
        {
            if (PlayerManager.GetInst().m_lCharacterList[i].m_pData.m_iGrade == 2)
            {
                baseCitizenCount++;
            }
        }
        if (m_ePanelState == PanelState.ChangeCitizen)
        {
            JsonObjectCollection jsonCollection = new JsonObjectCollection();
            jsonCollection.Add(new JsonBooleanValue("isListKick", false));
            // The banish point value from CharacterManager is formatted into the dialog's second
            // line.
            int bp = CharacterManager.GetInst().GetCharacterBanishPoint(m_pLobbyScene.m_pSelectCharacter);
            m_pLobbyScene.m_pFeedBackPanel.OpenBanishOkCancelPanel(LanguageManager.GetInst().GetText("CITIZEN_BANISH_1"), LanguageManager.GetInst().GetText("GET_BANISH_POINT", bp.ToString()), UI_BanishOkCancel.State.WaitCitizenKick, jsonCollection);
        }
        else if (baseCitizenCount > 1)
        {
            if (!CharacterManager.GetInst().isLockCitizen(m_pLobbyScene.m_pSelectCharacter.m_iId))
            {
                JsonObjectCollection jsonCollection = new JsonObjectCollection();
                jsonCollection.Add(new JsonBooleanValue("isListKick", false));
                int bp = CharacterManager.GetInst().GetCharacterBanishPoint(m_pLobbyScene.m_pSelectCharacter);
                m_pLobbyScene.m_pFeedBackPanel.OpenBanishOkCancelPanel(LanguageManager.GetInst().GetText("CITIZEN_BANISH_1"), LanguageManager.GetInst().GetText("GET_BANISH_POINT", bp.ToString()), UI_BanishOkCancel.State.CitizenKick, jsonCollection);
            }
            else
            {
                m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("LOCK_CHARACTER"), UI_Ok.State.Normal, false);
            }
        }
        else
        {
            m_pLobbyScene.OpenOkPanel(LanguageManager.GetInst().GetText("CITIZEN_MINIMUM"), UI_Ok.State.Normal, false);
        }
    }
    
    /// <summary>
    /// Removes the last character repeatedly until the input label is no wider than 256 or the
    /// value is empty. The empty check guarantees the loop ends even if the width never drops.
    /// </summary>
    public void OnNameInputed()
    {
        UIInput changeName = m_pChangeNameBack.transform.Find("ChangeName").GetComponent<UIInput>();
        while (changeName.label.width > 256)
        {
            if (changeName.value.Equals(string.Empty))
                break;
            changeName.value = changeName.value.Substring(0, changeName.value.Length - 1);
        }
    }

    /// <summary>
    /// Closes this panel and backdrop, then opens the guide list in its CitizenInfo mode.
    /// </summary>
    public void GuideBtn()
    {
        m_pLobbyScene.m_pBlackBG.SetActive(false);
        this.gameObject.SetActive(false);
        m_pLobbyScene.OpenGuideListPanel(LobbyScene_GuideListPanel.PanelState.CitizenInfo);
    }


    /// <summary>
    /// Closes this panel and backdrop, then opens guide entry 10 directly in CitizenInfo mode.
    /// </summary>
    public void DirectGuideBtn()
    {
        m_pLobbyScene.m_pBlackBG.SetActive(false);
        this.gameObject.SetActive(false);
        m_pLobbyScene.OpenGuidePanel(GuideManager.GetInst().GetGuideData(10), LobbyScene_GuidePanel.PanelState.CitizenInfo);
    }

    /// <summary>
    /// 치료아이템 사용 목적으로 투약소 열기
    /// </summary>
    public void OnClick_CureStation()
    {
        // ClosePanel may first reopen the citizen list for the current state. The cure room panel
        // opens after it, using the room that GetRoomByNowFloor returns for 3.
        ClosePanel();

        m_pLobbyScene.m_pSelectRoom = m_pLobbyScene.GetRoomByNowFloor(3);
        m_pLobbyScene.OpenRoomPanel(LobbyScene_RoomPanel.PanelState.Cure);
    }

    /// <summary>
    /// 커스터마이징 팝업 오픈
    /// </summary>
    public void OnClick_Customize()
    {
        // Passes the current mode along so the customize popup knows how this panel was opened.
        m_pLobbyScene.OnClick_CharacterCustomizePopup(m_ePanelState);
    }
}
