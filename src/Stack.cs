/*
 * Holds one solitaire pile in CardsList, bottom card first, and moves cards according to its
 * StackType. AddCards places a card and its ChildrenList cards on the pile, tweens or snaps it
 * into place, updates battle or Vegas scores and checks for four kings. RemoveCards takes a card
 * out and turns the cards above it into its children, and GetCard passes a single card to
 * GameCtrl.instance.CacheStack. Base columns recompute face-up spacing with CheckOffset, and
 * Refresh2 fans its top three cards with CheckCardPos. RefreshCards, RecoveryCards and
 * CancelRecoveryCards shift cards between the two refresh piles and record entries in
 * GameCtrl.HandleList.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;

public class Stack : MonoBehaviour, ICanvasRaycastFilter {
      
    public enum StackType
    {
        Initial,//发牌的初始牌堆
        Base,//（桌上的每一列）
        Recovery,//桌上四个home（A-K堆）
        Refresh,//重置的卡组
        Refresh2,//摸牌
        /// <summary>
        /// A Cache stack keeps only a moved card's own entry in CardsList; the cards in its
        /// ChildrenList are not added (see AddCards).
        /// </summary>
        Cache,
    };

    public string StrID;
    public StackType Type;//Stack类型 只牌初始stack，main stack，（四个）home stack，refresh，draw，caches
    public List<Cards> CardsList = new List<Cards>();//牌堆中的牌按照这个顺序储存
    private float OffsetResverse = -0.23f;//stack反面卡牌间非重叠位移量
    /// <summary>
    /// CheckOffset rewrites this value and uses -0.55 as its floor, so face-up spacing can only
    /// tighten from here, never widen.
    /// </summary>
    private float OffsetObverse = -0.55f;//stack正面卡牌间重叠位移量（根据当前牌堆中正面牌数量判定是否要调整）
    
    /// <summary>
    /// Both branches return -2.6; CheckOffset treats it as the lowest world Y the face-up run of a
    /// Base column should reach.
    /// </summary>
    private float CardLimitY//stack牌组正面卡牌最大展开范围 
    {
        get
        {
            if (ChampionshipCtrl.Bo_Battle)
            {
                return -2.6f;
            }
            return -2.6f;
        }
    }
    /// <summary>
    /// Only Base stacks offset the next card: -0.23 under a face-down top card, the current
    /// OffsetObverse under a face-up one, and 0 for an empty column or any other stack type.
    /// </summary>
    private float Spacing => Type == StackType.Base ? (CardsList.Count == 0 ? 0 : GetLastCard().Side == Cards.SideType.reverse ? OffsetResverse : OffsetObverse) : 0;//该stack下一张牌应加位移量

    /// <summary>
    /// Rejects raycasts on this pile while GameCtrl.bo_Dealing is set, so the pile ignores touches
    /// during the deal.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        => !GameCtrl.bo_Dealing;

    /// <summary>
    /// Only Base columns listen to DealFinish; OnDisable removes the same handler, so re-enabling
    /// the object does not subscribe it twice.
    /// </summary>
    private void OnEnable()
    {
        if (Type == StackType.Base)
            GameCtrl.DealFinish += OpenLastCard;//发牌结束后每个牌堆最后一张牌自动翻面
    }

    private void OnDisable()
    {
        if (Type == StackType.Base)
            GameCtrl.DealFinish -= OpenLastCard;
    }

    /// <summary>
    /// Prefers the top card's TargetPos, which AddCards sets before its tween starts, so a card
    /// added while the previous one is still moving lands one Spacing below where that card will
    /// end. Example: a face-up top card with TargetPos y -1.0 in a Base column and OffsetObverse
    /// -0.55 gives y -1.55.
    /// </summary>
    public Vector3 AddCardPos//加牌位置（确保不重叠）
    {
        get
        {
            if (CardsList.Count == 0)
                return transform.position;
            else
            {
                if (GetLastCard().TargetPos != Vector3.zero)
                    return GetLastCard().TargetPos + new Vector3(0, Spacing, 0);
                else
                {
                    // If the top card is parented under an object whose name starts with "Cards",
                    // that parent's CheckMove is called before the top card's world position is
                    // read.
                    if (GetLastCard().transform.parent.name.StartsWith("Cards"))
                    {
                        GetLastCard().transform.parent.GetComponent<Cards>().CheckMove();
                    }
                    return GetLastCardPos() + new Vector3(0, Spacing, 0);
                }
            }
        }
    }
    //无位移：加牌 
    public void AddCards(Cards _card)//加牌
    {
        // Read before the Add below, because Spacing and AddCardPos look at the current top card,
        // which would be _card itself afterwards.
        Vector3 pos = AddCardPos;//加牌目标位置
        CardsList.Add(_card);//add进牌组
        
        _card.CurrentStack = this;
        // Children follow _card in CardsList for every type except Cache, where they stay only in
        // _card.ChildrenList; each child gets CurrentStack set either way.
        if (_card.ChildrenList.Count > 0)
        {
            for (int i = 0; i < _card.ChildrenList.Count; i++)
            {
                if (Type != StackType.Cache)
                    CardsList.Add(_card.ChildrenList[i]);
                _card.ChildrenList[i].CurrentStack = this;
            }
        }

        

        #region Take out offset and parent move 
        // Cards on the Initial pile sit at the pile's own origin with no offset.
        if (Type == StackType.Initial)
        {
            _card.transform.SetParent(this.transform);
            _card.transform.localScale = Vector3.one;
            _card.transform.localPosition = new Vector3(0, 0, 0);
        }
        else if (Type == StackType.Cache)
        {
            _card.transform.SetParent(this.transform);
            _card.transform.localScale = Vector3.one;
        }
        else if (Type == StackType.Refresh2)
        {       
            _card.transform.SetParent(this.transform);
            _card.transform.localScale = Vector3.one;
            // Refresh2 re-lays its fan of top cards, and a card that came from a Base column makes
            // that column recompute its face-up spacing.
            CheckCardPos();
            if (_card.LastStack.Type == StackType.Base)
            {
                _card.LastStack.CheckOffset();
            }
        }
        else
        {
            // Base, Recovery and Refresh piles parent the card under CacheStack's transform and
            // record the end point in TargetPos so the next AddCardPos can use it. A move longer
            // than 0.1 units tweens for 0.2 s; a shorter one snaps. FinishMove runs in both cases.
            _card.transform.SetParent(GameCtrl.instance.CacheStack.transform);
            _card.transform.localScale = Vector3.one;
            _card.TargetPos = pos;
            // Stops any running tween on the card so an older move cannot pull it away from the
            // new target.
            _card.transform.DOKill();
            if (MyFunction.Distance(_card.transform.position, pos) > 0.1f)
            {
                _card.transform.DOMove(pos, 0.2f).OnComplete(() => {
                    _card.FinishMove();
                });
            }
            else
            {
                _card.transform.position = pos;
                _card.FinishMove();
            }

        }
        #endregion


        #region Time atk aim
        // A card reaching a foundation (Recovery) after the game has started scores through
        // ChampionshipCtrl.AddScore in battle mode, otherwise +5 Vegas points when Vegas mode is
        // on; RemoveCards reverses this.
        if (Type == StackType.Recovery && GameCtrl.bo_start)
        {
            if (ChampionshipCtrl.Bo_Battle)
                ChampionshipCtrl.AddScore(_card);
            else if(SetCtrl.VegasMode)
            {
                GameCtrl.VegasScore  += 5 ;
            }
        }




        #endregion

        #region DrawMode MoveRefresh btn
        // In draw-three mode, Btn_RecoveryCards is hidden once the two refresh piles together hold
        // more than one card.
        if (GameCtrl.Draw == 3)
        {
            if (Type == StackType.Refresh || Type == StackType.Refresh2)
            {
                if (GameCtrl.instance.RefreshStack.CardsList.Count + GameCtrl.instance.RefreshStack2.CardsList.Count > 1)
                {
                    if (GameCtrl.instance.Btn_RecoveryCards.activeSelf)
                        GameCtrl.instance.Btn_RecoveryCards.SetActive(false);
                }
            }
        }
        #endregion

        #region Game finish 
        // A king placed on a foundation checks all four RecoveryStack piles, and an empty pile or
        // one without a king on top ends AddCards here. With four kings on top, battle mode calls
        // BattleData.Finish(0); otherwise SuccessAnim plays unless GameCtrl.Bo_ShowPass is already
        // set.
        if (Type == StackType.Recovery && _card.Point == 13)
        {
                for (int i = 0; i < 4; i++)
                {
                    if (GameCtrl.instance.RecoveryStack[i].CardsList.Count == 0 || GameCtrl.instance.RecoveryStack[i].GetLastCard().Point != 13)
                        return;
                }

                if (ChampionshipCtrl.Bo_Battle)
                    BattleData.Finish(0);
                else if (!GameCtrl.Bo_ShowPass)
                    GameCtrl.instance.SuccessAnim();
        }
        #endregion



    }

    //无位移：减牌
    public void RemoveCards(Cards _card)
    {
        int _index = CardsList.IndexOf(_card);
        if (Type == StackType.Cache)//从stack减一列牌（自己移动）
        {
            CardsList.RemoveAt(_index);
        }
        else//从Caches减一共牌（parent移动）
        {
            // j keeps the original count, so the loop runs once per card from _index to the end
            // while each pass removes the entry at _index. Example: [A, B, C, D] with _card B
            // removes B, then reparents C and D under B and adds them to B.ChildrenList, leaving
            // [A].
            for (int i = _index, j = CardsList.Count; i < j; i++)
            {
                if (i > _index)
                {
                    CardsList[_index].CheckMove();
                    CardsList[_index].transform.parent = _card.transform;
                    _card.ChildrenList.Add(CardsList[_index]);
                }
                CardsList.RemoveAt(_index);
            }
        }

        //Time atk aim
        if (ChampionshipCtrl.Bo_Battle && Type == StackType.Recovery)
            ChampionshipCtrl.ReduceScore(_card);
        if(SetCtrl.VegasMode && Type == StackType.Recovery && GameCtrl.bo_start)
        {
            GameCtrl.VegasScore -= 5;
        }
    }

    //牌到回收站（main stack）
    public void GetCard(Cards _card)
    {
        // Only _card leaves this pile; the cards above it are not touched here.
        int _index = CardsList.IndexOf(_card);//加牌位置
        _card.CheckMove();//检查parent卡牌是否在移动---防止收牌到Caches时找不到牌
        CardsList.RemoveAt(_index);//Stack移除牌
        GameCtrl.instance.CacheStack.AddCards(_card);//牌加入回收Stack
        // The remaining cards are realigned: a Base column gets new spacing and CheckBasePosY
        // values, and the Refresh2 fan is re-laid.
        if (Type == Stack.StackType.Base)
        {
            CheckBaseCardsPos();
        }
        else if (Type == Stack.StackType.Refresh2)
        {
            CheckCardPos();
        }
        if (_card.Side == Cards.SideType.reverse)//改变收走的最后一张牌的正反面状态（若收走的牌面朝下——翻转正面）

        {
            _card.ChangeSide(Cards.SideType.obverse);
            // If the flipped card was the pile's bottom card (index 0), it is not dealing time and
            // the button is hidden, CheckRecoveryBtn re-evaluates the recovery button.
            if (_index == 0 && !GameCtrl.bo_Dealing && !GameCtrl.instance.Btn_RecoveryCards.activeSelf)
            {
                GameCtrl.instance.CheckRecoveryBtn();
            }
            
        }

        

        //Draw 3 开关Rcovery btn
        if(GameCtrl.Draw == 3 || SetCtrl.VegasMode)
        {
            // In draw-three or Vegas mode, CheckRecoveryBtn runs when the refresh piles drop to
            // one card or none; AddCards hides the button again once they hold more than one.
            if (Type == Stack.StackType.Refresh || Type == Stack.StackType.Refresh2)
            {
                if (GameCtrl.instance.RefreshStack.CardsList.Count + GameCtrl.instance.RefreshStack2.CardsList.Count <= 1)
                {
                    GameCtrl.instance.CheckRecoveryBtn();
                }
            }
        }
    }

    //牌组取牌（初始化）
    public Cards GetRandomCard()
    {
        Cards _card = CardsList[Random.Range(0, CardsList.Count)];
        CardsList.Remove(_card);
        return _card;
    }

    //牌组取牌（初始化）
    public Cards GetFirstCard()
    {
        Cards _card = CardsList[0];
        CardsList.Remove(_card);
        return _card;
    }

    //牌组为空（return 空牌组或正面牌组）
    public bool IfClear()
    {
        if (CardsList.Count == 0)
            return true;
        else
        {
            if (CardsList[0].Side == Cards.SideType.obverse)
                return true;
            else
                return false;
        }
    }

    //上一张牌位置（stack底部）
    public Vector3 GetLastCardPos()
    {
        if (CardsList.Count > 0)
            return CardsList[CardsList.Count - 1].transform.position;
        else
            return transform.position;
    }

    //最后一张牌
    public Cards GetLastCard()
    {
        if (CardsList.Count > 0)
            return CardsList[CardsList.Count - 1];
        else 
            return null;
    }

    //看stack中是否有正面牌
    public Cards GetFirstOpenCard()
    {
        if (CardsList.Count > 0)
        {
            for (int i = 0; i < CardsList.Count; i++)
            {
                if (CardsList[i].Side == Cards.SideType.obverse)
                    return CardsList[i];
            }
            return null;
        
        }
        else
           return null;
    }

    //检测did stack位移量（当调整牌堆时）
    public void CheckOffset()
    {
        //得到正面牌位置
        int _firstObverseIndex = -1;
        // _firstObverseIndex stays -1 when no card is face up; OffsetObverse is still recomputed,
        // but the repositioning loop below moves nothing.
        for (int i = 0; i < CardsList.Count; i++)
        {
            if (CardsList[i].Side == Cards.SideType.reverse)
                continue;
            else
            {
                _firstObverseIndex = i;
                break;
            }
        }

        //重算正面牌位移量
        OffsetObverse = Mathf.Max(-0.55f, (CardLimitY - (transform.position.y + _firstObverseIndex * OffsetResverse)) / (CardsList.Count - _firstObverseIndex));

        // The assignment above spreads the face-up run over the room left down to CardLimitY,
        // capped at -0.55, and count minus the index is at least 1 whenever a face-up card exists.
        // Example: a pile at y 0 with 2 face-down and 6 face-up cards starts the run at -0.46,
        // leaving -2.14 of room; divided by 6 that is -0.357, so spacing tightens. With 3 face-up
        // cards, -0.713 is capped to -0.55.
        for (int i = 0; i < CardsList.Count; i++)
        {
            if (CardsList[i].Side == Cards.SideType.obverse)
            {
                float _targetY = transform.position.y + OffsetResverse * (_firstObverseIndex) + OffsetObverse * (i - _firstObverseIndex);
                // Only face-up cards that are off by 0.01 units or more tween to their target Y,
                // over 0.1 s.
                if (Mathf.Abs(CardsList[i].transform.position.y - _targetY) * 100 >= 1)
                    CardsList[i].transform.DOMoveY(_targetY, 0.1f);
            }
        }
    }

    //翻转 stack牌组中最后一张牌
    public void OpenLastCard()
    {
        if (CardsList.Count > 0)
            CardsList[CardsList.Count - 1].Side = Cards.SideType.obverse;
        // After the deal, a column that holds exactly one card re-checks the recovery button when
        // the button is hidden.
        if (!GameCtrl.bo_Dealing && CardsList.Count == 1 && !GameCtrl.instance.Btn_RecoveryCards.activeSelf)
        {
            GameCtrl.instance.CheckRecoveryBtn();
        }

    }
    /// <summary>
    /// Turns the top card face down and hides Btn_RecoveryCards; an empty pile changes nothing.
    /// </summary>
    public void CloseLastCard()
    {
        if (CardsList.Count > 0)
        {
            CardsList[CardsList.Count - 1].Side = Cards.SideType.reverse;
            GameCtrl.instance.Btn_RecoveryCards.SetActive(false);
        }
    }

    //无位移：整理position（对于微微下摆的牌，取消摆动指向的y轴值，重新整Y坐标）
    private void CheckBaseCardsPos()
    {
        if (CardsList.Count == 0)
            return;

        // CheckOffset runs first so the chain below uses the freshly computed OffsetObverse.
        CheckOffset();

        // Each card's CheckBasePosY adds -0.23 to the previous card's value after a face-down
        // card, or OffsetObverse after a face-up one. Example with OffsetObverse -0.55 and [down,
        // down, up, up] at y 0: 0, -0.23, -0.46, -1.01.
        CardsList[0].CheckBasePosY = transform.position.y;
        for (int i = 1; i < CardsList.Count; i++)
        {

            if (CardsList[i - 1].Side == Cards.SideType.reverse)
            {
                CardsList[i].CheckBasePosY = CardsList[i - 1].CheckBasePosY + OffsetResverse;
            }
            else
            {
                CardsList[i].CheckBasePosY = CardsList[i - 1].CheckBasePosY + OffsetObverse;
            }
        }



    }

    /// <summary>
    /// A stock tap draws onto RefreshStack2 when the stock has cards, and recycles through
    /// RecoveryCards when it is empty.
    /// </summary>
    public void RefreshCards()
    {
        if (CardsList.Count > 0)
        {
            // Ignores the tap while the top card is still tweening, so a new draw cannot start on
            // a card that is mid-move.
            if (DOTween.IsTweening(CardsList[CardsList.Count - 1].transform))
                return;

            GameCtrl.Step++;
            AudioManager.Play(8);
            if (GameCtrl.Draw == 1)
            {
                // Each card moved appends a "CB" entry to GameCtrl.HandleList, numbered 1 to 3 by
                // its place in the draw.
                GameCtrl.HandleList.Add("CB1");
                CardsList[CardsList.Count - 1].MoveStackTo(GameCtrl.instance.RefreshStack2);//移动stack最后一张牌到feshStack2
            }
            else
            {
                // Draws up to three cards; the count check inside the loop stops early when the
                // stock runs out, and only cards actually moved are recorded.
                for (int i = 0; i < 3; i++)
                {
                    if (CardsList.Count > 0)
                    {
                        GameCtrl.HandleList.Add("CB" + (i + 1));
                        CardsList[CardsList.Count - 1].MoveStackTo(GameCtrl.instance.RefreshStack2);
                    }
                }
            }
        }
        else
        {
            RecoveryCards();
        }
    }

    /// <summary>
    /// Takes RefreshStack2's top card each time, which reverses the order: waste [a, b, c] with c
    /// on top becomes stock [c, b, a] with a on top.
    /// </summary>
    public void RecoveryCards()
    {
        if (ChampionshipCtrl.Bo_Battle&&!GameCtrl.instance.BtnFinish.activeSelf)
            GameCtrl.instance.BtnFinish.SetActive(true);

        // Vegas mode allows no recycle in draw-one and at most two in draw-three: counts 0 and 1
        // pass and rise to 1 and 2, then a count of 2 is refused.
        if (SetCtrl.VegasMode)
        {
            if (GameCtrl.Draw == 1 || GameCtrl.RefreshCardsCount >= 2)
            {
                return;
            }
        }
        
        // The count rises even when RefreshStack2 is empty, but "BC" is recorded only when there
        // are cards to move.
        GameCtrl.RefreshCardsCount++;
        if (GameCtrl.instance.RefreshStack2.CardsList.Count > 0)
            GameCtrl.HandleList.Add("BC");


        // The loop relies on MoveStackTo taking each card out of RefreshStack2 in order to end.
        while (GameCtrl.instance.RefreshStack2.CardsList.Count > 0)
        {            
            GameCtrl.instance.RefreshStack2.CardsList[GameCtrl.instance.RefreshStack2.CardsList.Count - 1].MoveStackTo(GameCtrl.instance.RefreshStack, false);
        }
    }

    /// <summary>
    /// Lowers RefreshCardsCount and moves every stock card back, top first, so this second reversal
    /// restores the waste's earlier order.
    /// </summary>
    public void CancelRecoveryCards()
    {
        GameCtrl.RefreshCardsCount--;


        while (GameCtrl.instance.RefreshStack.CardsList.Count > 0)
        {
            GameCtrl.instance.RefreshStack.CardsList[GameCtrl.instance.RefreshStack.CardsList.Count - 1].MoveStackTo(GameCtrl.instance.RefreshStack2, false);
        }
    }

    /// <summary>
    /// True when every card in both refresh piles has Bo_Tip set, including when both piles are
    /// empty.
    /// </summary>
    public static bool Bo_AllTip
    {
        get
        {
            foreach (Cards _card in GameCtrl.instance.RefreshStack.CardsList)
            {
                if (!_card.Bo_Tip)
                    return false;
            }
            foreach (Cards _card in GameCtrl.instance.RefreshStack2.CardsList)
            {
                if (!_card.Bo_Tip)
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Marks the top GameCtrl.Draw cards with Bo_Tip, or fewer if the pile is shorter: with Draw 3
    /// and two cards, only those two are marked.
    /// </summary>
    public void TipSign()
    {
        for (int i = 1; i <= GameCtrl.Draw; i++)
        {
            if (CardsList.Count >= i)
                CardsList[CardsList.Count - i].Bo_Tip = true;
        }
    }

    public static void ClearTipSign()
    {
        foreach (Cards _card in GameCtrl.instance.RefreshStack.CardsList)
        {
            _card.Bo_Tip = false;
        }
        foreach (Cards _card in GameCtrl.instance.RefreshStack2.CardsList)
        {
            _card.Bo_Tip = false;
        }
    }

    /// <summary>
    /// Slot x for the next drawn card, chosen by the current count: 0, 1 and 2+ cards give -80, -40
    /// and 0 for the right hand, and 4, 44 and 84 left-handed, each left value being 84 more.
    /// </summary>
    public Vector3 Refresh2AddPos()
    {
        int _count = CardsList.Count;

        if (_count == 0)
        {
            if (!SetCtrl.LeftHand)
                return new Vector3(-80, 0, 0);
            else
                return new Vector3(4, 0, 0);
        }
        else if (_count == 1)
        {
            if (!SetCtrl.LeftHand)
                return new Vector3(-40, 0, 0);
            else
                return new Vector3(44, 0, 0);
        }
        else
        {
            if (!SetCtrl.LeftHand)
                return new Vector3(0, 0, 0);
            else
                return new Vector3(84, 0, 0);
        }
    }

    /// <summary>
    /// Re-lays the drawn pile from the top down, with i = 1 as the top card, and spreads only the
    /// top three cards. With two cards, the top goes to -40 and the other to -80 (44 and 4
    /// left-handed).
    /// </summary>
    public void CheckCardPos()
    {
        if (CardsList.Count == 0)
            return;

        int _count = CardsList.Count;

        Vector3 _target;
        for (int i = 1, j = _count; i <= j; i++)
        {
            Cards _card = CardsList[_count - i];

            if (_count == 1)
            {
                if (!SetCtrl.LeftHand)
                    _target = new Vector3(-80, 0, 0);
                else
                    _target = new Vector3(4, 0, 0);


                _card.transform.DOKill();
                // Tween time is distance / MoveSpeed / 100 but never under 0.15 s: distance 80
                // with MoveSpeed 2 gives 0.4 s, while MoveSpeed 10 gives 0.08 s, raised to 0.15 s.
                _card.transform.DOLocalMove(_target, Mathf.Max(0.15f, MyFunction.Distance(_card.transform.localPosition, _target) / GameCtrl.MoveSpeed / 100f));
            }
            else if (_count == 2)
            {
                if (i == 1)
                {
                    if (!SetCtrl.LeftHand)
                        _target = new Vector3(-40, 0, 0);
                    else
                        _target = new Vector3(44, 0, 0);

                    _card.transform.DOKill();
                    _card.transform.DOLocalMove(_target, Mathf.Max(0.15f, MyFunction.Distance(_card.transform.localPosition, _target) / GameCtrl.MoveSpeed / 100f));
                }
                else
                {
                    if (!SetCtrl.LeftHand)
                        _target = new Vector3(-80, 0, 0);
                    else
                        _target = new Vector3(4, 0, 0);

                    _card.transform.DOKill();
                    _card.transform.DOLocalMove(_target, Mathf.Max(0.15f, MyFunction.Distance(_card.transform.localPosition, _target) / GameCtrl.MoveSpeed / 100f));

                }
            }
            else
            {
                // For three or more cards, x = min(2, i - 1) * -40: the top card gets 0, the next
                // -40 and all lower cards -80; left-handed, the values are 84, 44, then 4.
                if (!SetCtrl.LeftHand)
                    _target = new Vector3(Mathf.Min(2, i - 1) * (-40), 0, 0);
                else
                    _target = new Vector3(84 - Mathf.Min(2, i - 1) * 40, 0, 0);

                // Cards below the top three tween only when off their slot; the top three are
                // always re-tweened.
                if (_card.transform.localPosition != _target || i <= 3)
                {
                    _card.transform.DOKill();
                    _card.transform.DOLocalMove(_target, Mathf.Max(0.15f, MyFunction.Distance(_card.transform.localPosition, _target) / GameCtrl.MoveSpeed / 100f));
                }
            }
        }
    }

}
