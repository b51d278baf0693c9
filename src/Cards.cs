/*
 * Drives one playing card of a solitaire table: its face sprite and flip animation, its dragging,
 * its moves between piles, the legality of those moves, and its share of the score. A press moves
 * the card and its followers onto the cache pile, and the release sends them to the closest pile
 * when the move fits, or back to where they came from. The CurrentStack setter keeps LastStack on
 * the pile the card came from, so later checks and the undo entries in GameCtrl.HandleList can
 * compare origin and destination. Static GameCtrl fields and the static DelayTime and
 * InitalStackImg are shared by every card, and some of them are reset only by the card that
 * finishes a group animation. Victory animations and a reshuffle that swaps values among face-down
 * cards complete the class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class Cards : MonoBehaviour, ICanvasRaycastFilter, IPointerDownHandler, IPointerUpHandler
{
    #region 卡牌类型枚举  
    /// <summary>
    /// The numeric values matter: suits of the same colour differ by an even amount (Spade 1 and
    /// Club 3, Heart 2 and Diamond 4), so an odd difference means opposite colours, and Suit * 13 -
    /// 13 + Point maps each card to a sprite index from 1 to 52.
    /// </summary>
    public enum SuitType   // 花色类型 黑桃 红心 方片 梅花
    {
        Spade = 1, Heart = 2, Club = 3, Diamond = 4
    };

    public enum SideType   // 卡牌正面背面
    {
        obverse, // 正
        reverse  // 反
    };
    #endregion

    #region 公有属性
    public Image CardImg; // 卡牌图片
    public Image LightImg;// 卡牌高亮图片
    #endregion


    /// <summary>
    /// Set when a tap sends the card back to Refresh2. Cleared by Init on pick-up and by
    /// ChangeCards for cards on the refresh piles.
    /// </summary>
    public bool Bo_Tip;
    private SuitType suit;
    private int point;
    private SideType side = SideType.reverse;
    private Stack TargetStack;   // 移动目标堆
    private Stack currentstack;  // 当前堆
    /// <summary>
    /// Cards stacked on top of this one that move with it. FinishMove reparents them and then
    /// empties the list.
    /// </summary>
    public List<Cards> ChildrenList = new List<Cards>();
    /// <summary>
    /// Vector3.zero means no move is pending. CheckMove skips cards holding zero, and FinishMove
    /// resets the field to zero.
    /// </summary>
    public Vector3 TargetPos; // 移动目标地点
    private Vector3 ClickDownPos;

    /// <summary>
    /// Decides whether this card can be hit by a pointer, with checks in priority order: nothing
    /// while the pass screen shows, no recovery cards during a battle, only the top card on
    /// Refresh2 and recovery piles, and otherwise only a face-up card that is not tweening.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (GameCtrl.Bo_ShowPass)
        {
            return false;
        }
        if (ChampionshipCtrl.Bo_Battle && CurrentStack.Type == Stack.StackType.Recovery)
        {
            return false;
        }
        if (CurrentStack.Type == Stack.StackType.Refresh2 || CurrentStack.Type == Stack.StackType.Recovery)
        {
            return CurrentStack.GetLastCard() == this;
        }
        return Side == SideType.obverse && !DOTween.IsTweening(transform) && !transform.parent.name.StartsWith("Cards");
    }

    public float _CheckBasePosY;
    /// <summary>
    /// Setting the value also tweens the card's world Y to it over 0.2 s, so the stored value is
    /// the destination and not the current position.
    /// </summary>
    public float CheckBasePosY
    {
        get { return _CheckBasePosY; }
        set
        {
            _CheckBasePosY = value;
            transform.DOMoveY(value, 0.2f);
        }
    }
    public int movecount;
    /// <summary>
    /// Points this card can still add to GameCtrl.Score. It starts at 15; a first placement on a
    /// tableau pile moves 5 of them, and reaching a recovery pile moves whatever is left.
    /// </summary>
    public int Score = 15;

    public SuitType Suit
    {
        get { return suit; }
        set { suit = value; }
    }
    public int Point
    {
        get { return point; }
        set { point = value; }
    }

    // 记录卡牌正反面
    public SideType Side
    {
        get { return side; }
        // The field changes at once, so reading Side during the flip already gives the new face.
        // The image shrinks to zero width in 0.1 s, swaps its sprite, and grows back in 0.1 s.
        // Setting the current value does nothing.
        set
        {
            if (value != side)
            {
                side = value;
                CardImg.transform.DOScaleX(0, 0.1f).OnComplete(() =>
                {
                    ChangeSide(side);
                    CardImg.transform.DOScaleX(1, 0.1f);
                });
            }
        }
    }

    // 改变卡牌正反面
    public void ChangeSide(SideType _st)
    {
        switch (_st)
        {
            case SideType.obverse:
                // Example: the 5 of Hearts gives 2 * 13 - 13 + 5 = 18, the ace of Spades gives 1
                // and the king of Diamonds 52.
                CardImg.sprite = SpriteManager.Load(string.Format("CardsImg/{0}/{1}.png", ThemeCtrl.FrontThemeID, (int)Suit * 13 - 13 + Point));
                break;
            case SideType.reverse:
                CardImg.sprite = SpriteManager.Load(string.Format("CardsImg/back/{0}.png", ThemeCtrl.BackThemeID));
                break;
        }
        // Unlike the Side setter, this swaps the sprite immediately with no animation, and callers
        // use it when a flip must not be seen.
        side = _st;
    }

    public Stack LastStack { get; set; }  // 上一个Stack
    public Stack CurrentStack // 当前所在Stack
    {
        get { return currentstack; }
        set {
            // While the card sits on the cache pile, LastStack is not overwritten. Example: a card
            // picked up from a tableau pile goes to the cache pile with LastStack = that pile, and
            // when it is then dropped elsewhere, LastStack still names the tableau pile and not
            // the cache.
            if (currentstack != GameCtrl.instance.CacheStack)
            {
                LastStack = currentstack;
            }
            currentstack = value;
            // Entering the cache pile fades the highlight in from fully transparent over 0.2 s.
            // Leaving it fades the highlight out over 0.5 s and then hides it. Each branch kills
            // the running fade first so the two cannot fight.
            if(value.Type == Stack.StackType.Cache)
            {
                LightImg.DOKill();
                LightImg.gameObject.SetActive(true);
                LightImg.color = new Color(1, 1, 1, 0);
                LightImg.DOFade(1, 0.2f).SetEase(Ease.OutQuad);
            }else if(LightImg.color.a != 0 || DOTween.IsTweening(LightImg))
            {
                LightImg.DOKill();
                LightImg.DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    LightImg.gameObject.SetActive(false);
                });
            }
        }
    }

    // 订阅移动卡牌 事件
    public void OnEnable()
    {
        // Each enabled card listens to the three static events, and OnDisable removes the handlers
        // so inactive cards ignore them.
        GameCtrl.CheckMove += CheckMove;   // 需要判断移动卡牌 事件
        ThemeCtrl.CheckTheme += CheckTheme;   // 更换主题 事件
        GameCtrl.ChangeCardsEvent += ChangeCards;
    }

    // 取消订阅 移动卡牌 事件
    public void OnDisable()
    {
        GameCtrl.CheckMove -= CheckMove;  // 取消判断移动卡牌 事件
        ThemeCtrl.CheckTheme -= CheckTheme;   // 取消更换主题 事件
        GameCtrl.ChangeCardsEvent -= ChangeCards;
    }

    /// <summary>
    /// 更换卡牌正反面
    /// </summary>
    private void CheckTheme()
    {
        // Reloads the sprite for the current face from the active theme IDs without any flip,
        // using the same paths as ChangeSide.
        switch (Side)
        {
            case SideType.obverse:
                CardImg.sprite = SpriteManager.Load(string.Format("CardsImg/{0}/{1}.png", ThemeCtrl.FrontThemeID, (int)Suit * 13 - 13 + Point));
                break;
            case SideType.reverse:
                CardImg.sprite = SpriteManager.Load(string.Format("CardsImg/back/{0}.png", ThemeCtrl.BackThemeID));
                break;
        }
    }
    #region 卡片点击移动  
    public void CheckMove()
    {
        // Only cards with a pending target respond. The others keep whatever position they have.
        if (TargetPos == Vector3.zero){
            return;
        }
        // 中断未完成动画  这里 不管动画是否完成直接执行逻辑
        transform.DOKill();
        transform.position = TargetPos;
        FinishMove(false);
    }
    /// <summary>
    /// Finishes a move once the card is in place: it parents the card and its followers under the
    /// current pile and clears the pending target. It then plays the collect effect, clears hints,
    /// relays out the source Refresh2 pile and refreshes the recovery button. When CheckOffset is
    /// true, it also relays out the tableau piles involved.
    /// </summary>
    public void FinishMove(bool CheckOffset = true)
    {
        transform.SetParent(CurrentStack.transform);
        if (ChildrenList.Count > 0)
        {
            for (int i = 0; i < ChildrenList.Count; i++)
            {
                ChildrenList[i].transform.SetParent(CurrentStack.transform);
            }
        }
        TargetPos = Vector3.zero;
        ChildrenList.Clear();
        // 收集成功动效
        if (CurrentStack.Type == Stack.StackType.Recovery && LastStack.Type != Stack.StackType.Recovery)
        {
            AudioManager.Play(9);
            var _img = Instantiate(LightImg, LightImg.transform.position, Quaternion.identity);
            _img.color = Color.white;
            _img.transform.parent = GameCtrl.instance.RecoveryStack[3].transform;
            _img.transform.localScale = Vector3.one;
            _img.transform.DOScale(Vector3.one * 1.3f, 0.5f);
            _img.DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                Destroy(_img.gameObject);
            });
        }
        // Hint markers are cleared only when the card actually changed pile and landed on a
        // recovery or tableau pile.
        if (CurrentStack != LastStack)
        {
            if(CurrentStack.Type == Stack.StackType.Recovery ||CurrentStack.Type == Stack.StackType.Base)
            {
                Stack.ClearTipSign();
            }
        }
        if (LastStack.Type == Stack.StackType.Refresh2)
        {
            GameCtrl.instance.RefreshStack2.CheckCardPos();
        }
        // In draw-three or Vegas mode, once a card leaves a refresh pile and at most one card
        // remains across both refresh piles, the recovery button state is rechecked.
        if(GameCtrl.Draw == 3 || SetCtrl.VegasMode)
        {
            if(LastStack.Type == Stack.StackType.Refresh || LastStack.Type == Stack.StackType.Refresh2)
            {
                if(GameCtrl.instance.RefreshStack.CardsList.Count + GameCtrl.instance.RefreshStack2.CardsList.Count <= 1)
                {
                    GameCtrl.instance.CheckRecoveryBtn();
                }
            }
        }
        // A move within one pile relays it out once, and a move between two piles relays out each
        // pile that is a tableau pile.
        if (CheckOffset)
        {
            if (LastStack != CurrentStack)
            {
                if (CurrentStack.Type == Stack.StackType.Base)
                {
                    CurrentStack.CheckOffset();
                }
                if (LastStack.Type == Stack.StackType.Base)
                {
                    LastStack.CheckOffset();
                }
            }
            else
            {
                if (CurrentStack.Type == Stack.StackType.Base)
                {
                    CurrentStack.CheckOffset();
                }
            }
        }
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        // A press counts as activity, so the hint timer restarts, and any running move is killed
        // so ClickDownPos records where the card really is.
        AudioManager.Play(4);
        GameCtrl.TipCD = 0;
        transform.DOKill();
        ClickDownPos = transform.position;
        // Pressing moves the card and its followers onto the cache pile at once, and Init clears
        // its hint state. The offset keeps the grab point under the finger while dragging.
        MoveStackTo(GameCtrl.instance.CacheStack);
        GameCtrl.Offset = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
        GameCtrl.TargetCard = transform;
        GameCtrl.bo_move = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        GameCtrl.bo_move = false;
        // The drop target is the closest pile. Dropping back on the origin pile is either a tap or
        // a cancelled drag, and neither counts as a step or affects the score.
        TargetStack = GameCtrl.instance.FindClosetStack(this);
        if (TargetStack == LastStack)
        {
            // A release within 0.05 world units of the press position counts as a tap, which tries
            // an automatic move.
            if(MyFunction.Distance(transform.position, ClickDownPos) < 0.05f)
            {
                ClickCheck();
            }else
                MoveStackTo(TargetStack);
        }
        else
        {
            // Only a legal drop onto another pile passes true, which records the step, the undo
            // entry and the score. An illegal drop returns the cards to the origin pile with no
            // bookkeeping.
            if (CheckFit(TargetStack)){
                MoveStackTo(TargetStack, true);
            }else
                MoveStackTo(LastStack);
        }
    }
    public int MoveCount
    {
        get { return movecount;}
        set
        {
            // Score effects apply only when the card is not on the cache pile and the new value is
            // not negative. The stored count is still clamped to 0 or more.
            if(CurrentStack.Type != Stack.StackType.Cache && value >= 0)
            {
                // Dropping to zero returns the card's net gain. Example: a card sent straight to
                // recovery added 15 and kept 0, so resetting adds 0 - 15, which is -15. After a
                // first tableau placement (+5, kept 10), resetting adds 10 - 15, which is -5.
                if (value == 0)
                {
                    GameCtrl.Score += Score-15; 
                    Score = 15;
                }
                else if (movecount > value)
                {
                    // A decrease while the card sits on a tableau pile after coming from a
                    // recovery pile takes back 10 points and returns them to the card's remaining
                    // Score.
                    if(CurrentStack.Type == Stack.StackType.Base && LastStack.Type == Stack.StackType.Recovery)
                    {
                        GameCtrl.Score -= 10;
                        Score += 10;
                    }
                }
                
            }
            movecount = Mathf.Max(0, value);
        }
    }

    /// <summary>
    /// 根据目标类型判断是否增加步数
    /// </summary>
    /// <param name="_target">目标Stack堆</param>
    public void MoveStackTo(Stack _target, bool _setdata = false)
    {
        ChangeStack(_target, _setdata);
        // Every recorded move counts one step except moves onto the two refresh piles.
        if (_setdata && _target.Type != Stack.StackType.Refresh && _target.Type != Stack.StackType.Refresh2){
            GameCtrl.Step++;
        }
        if (_target.Type == Stack.StackType.Cache){
            Init();
        }
        else if (_target.Type == Stack.StackType.Initial){
            // A card goes back to the initial pile only for a new deal, so its score state starts
            // over here and not on each pick-up.
            movecount = 0;
            Score = 15;
        }
        else if (_setdata && _target.Type == Stack.StackType.Recovery){
            MoveCount++;
            GameCtrl.Score += Score;
            Score = 0;
        }
        else if (_setdata && _target.Type == Stack.StackType.Base)
        {
            MoveCount++;
            if (MoveCount == 1)
            {
                GameCtrl.Score += 5;
                Score -= 5;
            }
        }
    }

    /// <summary>
    /// Prepares a picked-up card: it clears the hint flag, stops the circling tween from
    /// SuccessAnim and any shake, and puts the image back at its local origin with no Z rotation.
    /// </summary>
    private void Init(){
        Bo_Tip = false;
        Anim2Tweener.Kill();
        CardImg.transform.DOKill();
        CardImg.transform.localPosition = Vector3.zero;
        CardImg.transform.SetEulerAnglesZ(0);
    }
    private void ChangeStack(Stack _target, bool SetData)
    {
        // Cards on the refresh and initial piles face down, and cards on Refresh2 face up. The
        // field is set before ChangeSide so the Side setter's flip animation is skipped.
        if (_target.Type == Stack.StackType.Refresh || _target.Type == Stack.StackType.Initial)
        {
            side = SideType.reverse;
            ChangeSide(SideType.reverse);
        }
        else if (_target.Type == Stack.StackType.Refresh2)
        {
            side = SideType.obverse;
            ChangeSide(SideType.obverse);
        }
        // _count is this card plus its followers, taken before the move, and it ends the undo
        // entry.
        CurrentStack.RemoveCards(this);
        var _count = ChildrenList.Count + 1;
        _target.AddCards(this);
        
        // An undo entry is the destination ID, then the source ID, then the card count. None is
        // written for moves from the initial pile or onto the cache pile, or for the one
        // destination and source pair the inner check excludes.
        if (SetData && LastStack != null && LastStack != GameCtrl.instance.InitialStack && CurrentStack != GameCtrl.instance.CacheStack)
        {
            if(CurrentStack.StrID != "C" || LastStack.StrID != "B")
                GameCtrl.HandleList.Add(CurrentStack.StrID + LastStack.StrID + _count);
        }
        if (CurrentStack.Type != Stack.StackType.Cache)
        {
            if (LastStack.Type == Stack.StackType.Base)
            {
                if (_target != LastStack && _target.Type != Stack.StackType.Cache)
                {
                    // When the move leaves a tableau pile and that pile's new top card is still
                    // face-down, the source ID is logged alone before OpenLastCard, so the history
                    // also notes the reveal.
                    if(SetData && LastStack.GetLastCard() != null && LastStack.GetLastCard().side == SideType.reverse)
                        GameCtrl.HandleList.Add(LastStack.StrID);
                    LastStack.OpenLastCard();
                }
            }
        }
    }


    #region 点击自动移动
    /// <summary>
    /// 判断目标堆是否与自己相契合
    /// </summary>
    /// <param name="_stack">目标Stack堆</param>
    /// <returns>bool</returns>
    public bool CheckFit(Stack _stack)
    {
        // A tableau pile takes a card one point lower than its top card and of the opposite
        // colour, and an empty one takes only a king (13). Example: a Heart 6 on a Spade 7: 7 == 6
        // + 1 and |1 - 2| = 1 is odd, so the move fits. A Heart 6 on a Diamond 7 gives |4 - 2| =
        // 2, so it does not.
        if (_stack.Type == Stack.StackType.Base)
        {
            if (_stack.CardsList.Count > 0)
            {
                if(_stack.GetLastCard().Point == Point + 1 && Mathf.Abs((int)(_stack.GetLastCard().Suit) - (int)(this.Suit)) % 2 != 0)
                {
                    return true;
                }
            }
            else
            {
                if (Point == 13)
                {
                    return true;
                }
            }
        }
        else if (_stack.Type == Stack.StackType.Recovery && ChildrenList.Count == 0)
        {
            if (_stack.CardsList.Count > 0)
            {
                // A recovery pile takes a single card of the same suit in ascending order, so an
                // empty pile accepts only an ace (point 1).
                if( _stack.GetLastCard().Point == Point - 1 && _stack.GetLastCard().Suit == this.Suit){
                    return true;
                }
            }else{
                if(Point == 1){
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Same test as the tableau rule, seen from the lower card: true when this card can sit on
    /// _card.
    /// </summary>
    public bool NextTo(Cards _card)
    {
        if(Point == _card.Point - 1 && Mathf.Abs((int)(_card.Suit) - (int)(this.Suit)) % 2 != 0)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// The face-down request animates only if the card is currently face-up, since the Side setter
    /// ignores an unchanged value.
    /// </summary>
    public void Set(SuitType _suit, int _point)
    {
        Suit = _suit;
        Point = _point;
        Side = SideType.reverse;
    }
    /// <summary>
    /// 点击自动移动
    /// </summary>
    private void ClickCheck()
    {
        // A tap tries destinations by origin: from Refresh2, recovery piles first and then tableau
        // piles; from a recovery pile, tableau piles only; from a tableau pile, recovery first
        // when no followers are attached, then other tableau piles. The first pile that fits wins,
        // in index order.
        if(LastStack.Type == Stack.StackType.Refresh2)
        {
            for (int i = 0; i < 4; i++){
                if(CheckFit(GameCtrl.instance.RecoveryStack[i])){
                    MoveStackTo(GameCtrl.instance.RecoveryStack[i], true);
                    return;
                }
            }
            for (int i = 0; i < 7; i++){
                if(CheckFit(GameCtrl.instance.BaseStack[i])){
                    MoveStackTo(GameCtrl.instance.BaseStack[i], true);
                    return;
                }
            }
        }
        else if (LastStack.Type == Stack.StackType.Recovery)
        {
            for (int i = 0; i < 7; i++){
                if (CheckFit(GameCtrl.instance.BaseStack[i])){
                    MoveStackTo(GameCtrl.instance.BaseStack[i], true);
                    return;
                }
            }
        }
        else if(LastStack.Type == Stack.StackType.Base)
        {
            if (ChildrenList.Count == 0)
            {
                for (int i = 0; i < 4; i++){
                    if (CheckFit(GameCtrl.instance.RecoveryStack[i])){
                        MoveStackTo(GameCtrl.instance.RecoveryStack[i], true);
                        return;
                    }
                }
            }
            for (int i = 0; i < 7; i++)
            {
                if (CheckFit(GameCtrl.instance.BaseStack[i]) && GameCtrl.instance.BaseStack[i] != LastStack){
                    MoveStackTo(GameCtrl.instance.BaseStack[i], true);
                    return;
                }
            }
        }
        
        // No pile fits. TargetStack still equals LastStack here, so the cards return home without
        // bookkeeping, then a sound plays and the card and everything above it shake.
        MoveStackTo(TargetStack);
        if(CurrentStack.Type == Stack.StackType.Refresh2)
        {
            Bo_Tip = true;
        }
        AudioManager.Play(5);
        if (!DOTween.IsTweening(CardImg.transform))
        {
            for (int i = CurrentStack.CardsList.IndexOf(this); i < CurrentStack.CardsList.Count; i++)
            {
                CurrentStack.CardsList[i].Shake();
            }
        }
    }

    /// <summary>
    /// Shakes the image horizontally to -10, 10, -7, 7 and then 0, taking 0.22 s in all. A call
    /// while the image is already tweening is ignored, so repeated taps cannot stack shakes.
    /// </summary>
    public void Shake()
    {
        if(DOTween.IsTweening(CardImg.transform)) 
            return;
        CardImg.transform.DOLocalMoveX(-10, 0.06f).SetEase(Ease.Linear).OnComplete(() =>
        {
            CardImg.transform.DOLocalMoveX(10, 0.06f).SetEase(Ease.Linear).OnComplete(() =>
            {
                CardImg.transform.DOLocalMoveX(-7, 0.04f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    CardImg.transform.DOLocalMoveX(7, 0.04f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        CardImg.transform.DOLocalMoveX(0, 0.02f).SetEase(Ease.Linear);
                    });
                });
            });
        });
    }
    #endregion

    #endregion
    /// <summary>
    /// A new random value is drawn on each read, so each bounce segment of animation 1 gets its own
    /// length.
    /// </summary>
    private float Anim1Time { get { return Random.Range(0.3f, 0.5f); } }

    /// <summary>
    /// 成功动画
    /// </summary>
    /// <param name="id">动画id</param>
    public void SuccessAnim(int id)
    {
        // Each case first reparents the card under the cache pile and then tweens only CardImg.
        // Ids other than 0, 1 and 2 do nothing.
        switch (id)
        {
            case 0:
                transform.SetParent(GameCtrl.instance.CacheStack.transform);
                transform.SetSiblingIndex(0);
                // X moves 10 * 0.9 = 9 units. X is linear and Y uses a bounce ease over 2.5 s,
                // which gives a bouncing arc.
                Vector3 Target = transform.position + new Vector3(10, FunBoardY + (1f - CameraManager.ScreenRateY) * 12.8f) * 0.9f;
                CardImg.transform.DOMoveX(Target.x, 2.5f).SetEase(Ease.Linear);
                CardImg.transform.DOMoveY(Target.y, 2.5f).SetEase(Ease.OutBounce);
                break;
            case 1:
                transform.SetParent(GameCtrl.instance.CacheStack.transform);
                // The card rises, falls to a random point, and then bounces sideways with random
                // heights. targetX carries each drift forward, and the last segment drops it to y
                // = -8.5.
                var targetY = transform.position.y + (FunBoardY + (1f - CameraManager.ScreenRateY) * 12.8f) * 0.9f;
                CardImg.transform.DOMove(new Vector3(0, targetY), 0.8f).SetEase(Ease.InBack).OnComplete(()=>
                {
                    var targetX = Random.Range(-3f, 3f);
                    CardImg.transform.DOMove(new Vector3(targetX, Random.Range(0, 3.5f)), 0.6f).SetEase(Ease.OutQuart).OnComplete(()=>
                    {
                        CardImg.transform.DOMove(new Vector3(targetX * 1.2f, targetY), Anim1Time).SetEase(Ease.InQuad).OnComplete(() =>
                        {
                            var offset = Random.Range(-0.5f, 0.5f);
                            CardImg.transform.DOMove(new Vector3(targetX * 1.2f + offset, Random.Range(-2, 1.5f)), Anim1Time).SetEase(Ease.OutQuad).OnComplete(()=>
                            {
                                CardImg.transform.DOMove(new Vector3(targetX * 1.2f + offset * 2, targetY), Anim1Time).SetEase(Ease.InQuad).OnComplete(()=>
                                {
                                    targetX = targetX * 1.2f + offset * 2;
                                    CardImg.transform.DOMove(new Vector3(targetX + offset, Random.Range(-1f, 0.5f)), Anim1Time).SetEase(Ease.OutQuad).OnComplete(()=>
                                    {
                                        CardImg.transform.DOMove(new Vector3(targetX + offset*2, targetY), Anim1Time).SetEase(Ease.InQuad).OnComplete(()=>
                                        {
                                            targetX = targetX + offset*2;
                                            CardImg.transform.DOMove(new Vector3(targetX + offset, Random.Range(-2, -1f)), Anim1Time).SetEase(Ease.OutQuad).OnComplete(()=>
                                            {
                                                CardImg.transform.DOMove(new Vector3(targetX + offset*2, -8.5f), Anim1Time).SetEase(Ease.InQuad);
                                            });
                                        });
                                    });
                                });
                            });
                        });
                    });
                });
                break;
            case 2:
                transform.SetParent(GameCtrl.instance.CacheStack.transform);
                CardImg.transform.DOMove(new Vector3(-2.5f, 0, 0), 0.5f).SetEase(Ease.Linear).OnComplete(()=>
                {
                    float t = 0;
                    // The value t only drives an 8 s timer. Each update turns the image 180
                    // degrees per second around the world origin, about four full turns. The tween
                    // is kept so Init can stop it.
                    Anim2Tweener = DOTween.To(() => t, x => t = x, 8f, 8f).OnUpdate(()=>
                    {
                        CardImg.transform.RotateAround(Vector3.zero, Vector3.forward, 180 * Time.deltaTime);
                    });
                });
                break;
        }
    }
    float amplitude = 7;
    private float FunBoardY = -8.8f;
    /// <summary>
    /// A shared stagger for ChangeCards: each participating card not on the Refresh pile adds 0.05
    /// s, so returns fan out one after another.
    /// </summary>
    public static float DelayTime = 0;
    Tweener Anim2Tweener;

    /// <summary>
    /// The initial pile's Image, looked up once and then shared by all cards. It stays visible
    /// while cards are still drawing values from the pool.
    /// </summary>
    public static Image InitalStackImg;
    /// <summary>
    /// Reshuffles values: every face-down card, and every face-up card on Refresh2, adds its suit
    /// and point to GameCtrl.ListChangeCards, flies to the initial pile, and flies back taking a
    /// random pool entry without replacement. The adds all happen before any return starts, so the
    /// values end up permuted among these cards.
    /// </summary>
    private void ChangeCards()
    {
        if (Side == SideType.obverse && CurrentStack.Type != Stack.StackType.Refresh2) return;
        if (InitalStackImg == null)
        {
            InitalStackImg = GameCtrl.instance.InitialStack.GetComponent<Image>();
        }
        InitalStackImg.sprite = SpriteManager.Load(string.Format("CardsImg/back/{0}.png", ThemeCtrl.BackThemeID));

        if(CurrentStack.Type == Stack.StackType.Refresh2 || CurrentStack.Type == Stack.StackType.Refresh)
        {
            Bo_Tip = false;
        }
        if(TargetPos != Vector3.zero)
        {
            print(TargetPos);
        }
        if (DOTween.IsTweening(this.transform))
        {
            // A running move is completed first so pos below is the card's final resting place.
            this.transform.DOComplete();
        }
        var open = (Side == SideType.reverse)? false:true;
        // Holds only Suit and Point as a pool entry for the draw in the return tween.
        Cards _card = new Cards();
        _card.Point = Point;
        _card.Suit = Suit;
        GameCtrl.ListChangeCards.Add(_card);
        var pos = transform.position;
        // 锁死模式 不能点击 要等动画完成
        GameCtrl.bo_Dealing = true;
        var delay = 0f;
        if (CurrentStack.Type != Stack.StackType.Refresh)
        {
            DelayTime += 0.05f;
            delay = DelayTime;
        }
        // Face-up Refresh2 cards flip to their back for the trip and flip face-up again when they
        // land.
        if (open)
        {
            Side = SideType.reverse;
        }
        // 移动到面板
        transform.DOMove(GameCtrl.instance.InitialStack.transform.position, 0.2f).OnComplete(() =>
        {
            if (!InitalStackImg.enabled)
            {
                InitalStackImg.enabled = true;
            }
            transform.DOMove(pos, 0.2f).SetDelay(delay).OnStart(()=>
            {
                // The draw runs when the return tween starts, after the delay, so each card takes
                // one remaining entry. The card that empties the pool hides the initial pile's
                // image.
                var _index = Random.Range(0, GameCtrl.ListChangeCards.Count);
                Cards _changedCard = GameCtrl.ListChangeCards[_index];
                Suit = _changedCard.Suit;
                Point = _changedCard.Point;
                GameCtrl.ListChangeCards.RemoveAt(_index);
                if (GameCtrl.ListChangeCards.Count == 0)
                {
                    InitalStackImg.enabled = false;
                }
                
            }).OnComplete(() =>
            {
                if (open)
                {
                    Side = SideType.obverse;
                }
                // Dealing mode ends only for a card that lands after the pool has been emptied.
                if (!InitalStackImg.enabled)
                    GameCtrl.bo_Dealing = false;
            });
        });
        
    }
    
}
