/*
 * Binds one UI element to one championship value chosen by Type. It refreshes on enable and
 * whenever ChampionshipCtrl.EventCheckPlayerData is raised with that same value. Heads go into an
 * Image on the same GameObject and every other value into a Text. For the four challenge cooldowns
 * it also re-reads the value every second and formats it as minutes and seconds. At zero it stops
 * the timer, closes BattleCDTip when that challenge is the current battle, and shows the 挑战 label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerData : MonoBehaviour
{
    /// <summary>
    /// Selects the single value this component shows; BattleCDTip reassigns it for its own
    /// countdown.
    /// </summary>
    public ChampionshipCtrl.PlayerData Type;
    public GameObject DataObj;
    /// <summary>
    /// Looked up on each access, so only the component that Type needs has to exist on this
    /// GameObject.
    /// </summary>
    private Image HeadImg
    {
        get { return GetComponent<Image>(); }
    }
    private Text ShowText
    {
        get { return GetComponent<Text>(); }
    }
    void OnEnable()
    {
        Check(Type);
        // Paired with the -= in OnDisable, so each enable cycle holds exactly one subscription
        // calling Check.
        ChampionshipCtrl.EventCheckPlayerData += Check;
        if (Type == ChampionshipCtrl.PlayerData.Challenge1CD || Type == ChampionshipCtrl.PlayerData.Challenge2CD || Type == ChampionshipCtrl.PlayerData.Challenge3CD || Type == ChampionshipCtrl.PlayerData.Challenge4CD)
        {
            // First tick comes after 1 s and then every second, each one calling Check(Type)
            // through SecondRepeat.
            InvokeRepeating("SecondRepeat", 1, 1);
        }
    }
    void OnDisable()
    {
        ChampionshipCtrl.EventCheckPlayerData -= Check;
        if (Type == ChampionshipCtrl.PlayerData.Challenge1CD || Type == ChampionshipCtrl.PlayerData.Challenge2CD || Type == ChampionshipCtrl.PlayerData.Challenge3CD || Type == ChampionshipCtrl.PlayerData.Challenge4CD)
        {
            CancelInvoke("SecondRepeat");
        }
    }
    void Check(ChampionshipCtrl.PlayerData _pd)
    {
        // Each broadcast names the value that changed; a component ignores any value that is not
        // its own Type.
        if (Type == _pd)
        {
            switch (Type)
            {
                case ChampionshipCtrl.PlayerData.Head:
                    // Head IDs are zero-based while the files start at 1, so HeadID 0 loads
                    // Head/1.png.
                    HeadImg.sprite = SpriteManager.Load("Head/" + (ChampionshipCtrl.HeadID + 1)
                     + ".png");
                    break;
                case ChampionshipCtrl.PlayerData.Name:
                    ShowText.text = ChampionshipCtrl.Name;
                    break;
                case ChampionshipCtrl.PlayerData.Score:
                    ShowText.text = ChampionshipCtrl.Score.ToString();
                    break;
                case ChampionshipCtrl.PlayerData.Op1Head:
                    HeadImg.sprite = SpriteManager.Load("Head/" + (ChampionshipCtrl.Op1HeadID + 1)
                     + ".png");
                    break;
                case ChampionshipCtrl.PlayerData.Op1Name:
                    ShowText.text = ChampionshipCtrl.Op1Name;
                    break;
                case ChampionshipCtrl.PlayerData.Op1Score:
                    ShowText.text = ChampionshipCtrl.Op1Score.ToString();
                    break;
                case ChampionshipCtrl.PlayerData.Op2Head:
                    HeadImg.sprite = SpriteManager.Load("Head/" + (ChampionshipCtrl.Op2HeadID + 1)
                     + ".png");
                    break;
                case ChampionshipCtrl.PlayerData.Op2Name:
                    ShowText.text = ChampionshipCtrl.Op2Name;
                    break;
                case ChampionshipCtrl.PlayerData.Op2Score:
                    ShowText.text = ChampionshipCtrl.Op2Score.ToString();
                    break;
                case ChampionshipCtrl.PlayerData.Op3Head:
                    HeadImg.sprite = SpriteManager.Load("Head/" + (ChampionshipCtrl.Op3HeadID + 1)
                     + ".png");
                    break;
                case ChampionshipCtrl.PlayerData.Op3Name:
                    ShowText.text = ChampionshipCtrl.Op3Name;
                    break;
                case ChampionshipCtrl.PlayerData.Op3Score:
                    ShowText.text = ChampionshipCtrl.Op3Score.ToString();
                    break;
                case ChampionshipCtrl.PlayerData.BattleScore:
                    ShowText.text = ChampionshipCtrl.BattleScore.ToString();
                    break;
                case ChampionshipCtrl.PlayerData.Challenge1CD:
                    // At zero the per-second refresh stops; the next OnEnable starts it again.
                    if (ChampionshipCtrl.Challenge1CD == 0)
                    {
                        CancelInvoke("SecondRepeat");
                        // Closes the popup only when this challenge is the battle now selected; a
                        // cooldown ending for another challenge leaves the popup open.
                        if (ChampionshipCtrl.BattleID == 1)
                        {
                            SceneManager.instance.CloseScene(SceneManager.SceneName.BattleCDTip);
                        }
                        ShowText.text = "挑战";
                        ShowText.GetComponent<LanguageCtrl>().ReCheck();
                    }
                    else
                    {
                        // Seconds are shown as mm:ss, e.g. 1800 gives 30:00 and 75 gives 01:15;
                        // the "00" format pads but does not cap, so 6000 gives 100:00.
                        ShowText.text = (ChampionshipCtrl.Challenge1CD / 60).ToString("00") + ":" + (ChampionshipCtrl.Challenge1CD % 60).ToString("00");
                    }
                    break;
                case ChampionshipCtrl.PlayerData.Challenge2CD:
                    if (ChampionshipCtrl.Challenge2CD == 0)
                    {
                        CancelInvoke("SecondRepeat");
                        if (ChampionshipCtrl.BattleID == 2)
                        {
                            SceneManager.instance.CloseScene(SceneManager.SceneName.BattleCDTip);
                        }
                        ShowText.text = "挑战";
                        ShowText.GetComponent<LanguageCtrl>().ReCheck();
                    }
                    else
                    {
                        ShowText.text = (ChampionshipCtrl.Challenge2CD / 60).ToString("00") + ":" + (ChampionshipCtrl.Challenge2CD % 60).ToString("00");
                    }
                    break;
                case ChampionshipCtrl.PlayerData.Challenge3CD:
                    if (ChampionshipCtrl.Challenge3CD == 0)
                    {
                        CancelInvoke("SecondRepeat");
                        if (ChampionshipCtrl.BattleID == 3)
                        {
                            SceneManager.instance.CloseScene(SceneManager.SceneName.BattleCDTip);
                        }
                        ShowText.text = "挑战";
                        ShowText.GetComponent<LanguageCtrl>().ReCheck();
                    }
                    else
                    {
                        ShowText.text = (ChampionshipCtrl.Challenge3CD / 60).ToString("00") + ":" + (ChampionshipCtrl.Challenge3CD % 60).ToString("00");
                    }
                    break;
                case ChampionshipCtrl.PlayerData.Challenge4CD:
                    if (ChampionshipCtrl.Challenge4CD == 0)
                    {
                        CancelInvoke("SecondRepeat");
                        if (ChampionshipCtrl.BattleID == 4)
                        {
                            SceneManager.instance.CloseScene(SceneManager.SceneName.BattleCDTip);
                        }
                        ShowText.text = "挑战";
                        ShowText.GetComponent<LanguageCtrl>().ReCheck();
                    }
                    else
                    {
                        ShowText.text = (ChampionshipCtrl.Challenge4CD / 60).ToString("00") + ":" + (ChampionshipCtrl.Challenge4CD % 60).ToString("00");
                    }
                    break;
                case ChampionshipCtrl.PlayerData.PropNum:
                    ShowText.text = ChampionshipCtrl.PropNum.ToString();
                    break;
                case ChampionshipCtrl.PlayerData.GamePropNum:
                    // With none left, DataObj is shown and the count blanked; otherwise DataObj is
                    // hidden and the count shown.
                    if (ChampionshipCtrl.PropNum == 0)
                    {
                        DataObj.SetActive(true);
                        ShowText.text = string.Empty;
                    }
                    else
                    {
                        DataObj.SetActive(false);
                        ShowText.text = ChampionshipCtrl.PropNum.ToString();
                    }
                    break;
                case ChampionshipCtrl.PlayerData.GameChangeCardsNum:
                    // Same rule as GamePropNum, applied to GameManager.ChangeCardsNum.
                    if (GameManager.ChangeCardsNum == 0)
                    {
                        DataObj.SetActive(true);
                        ShowText.text = string.Empty;
                    }
                    else
                    {
                        DataObj.SetActive(false);
                        ShowText.text = GameManager.ChangeCardsNum.ToString();
                    }
                    break;
                case ChampionshipCtrl.PlayerData.Gold:
                    ShowText.text = ChampionshipCtrl.Gold.ToString();
                    break;
            }
        }
    }
    /// <summary>
    /// InvokeRepeating and CancelInvoke find this method by name, so renaming it means changing the
    /// strings in OnEnable, OnDisable and Check too.
    /// </summary>
    void SecondRepeat()
    {
        Check(Type);
    }
}
