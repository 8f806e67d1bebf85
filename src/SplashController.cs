/*
 *Singleton object, by intializing this Singleton, you initialize all splashes, and you can use it anywhere in the project.
 */

using System.Collections.Generic;
using RC;
using RC.UI;
using UnityEngine;
using SplashName = SplashController.SplashNames;

/// <summary>
/// Keeps a registry that maps splash names to the scene's splash components, plus a stack of the
/// splashes that are open now. Opening pushes and shows a splash; closing pops or removes one and
/// hides it. A splash flagged hidePrevious hides everything below it while it is open. init must
/// run first (Awake calls it) before any lookup by name.
/// </summary>
public class SplashController : MonoBehaviour
{
    /// <summary>
    /// These are the keys for AllSplashes. The values count up from 0 to SplashHelp at 25.
    /// SplashCarbonPartDlg is then set to 27, so it and every later name are numbered from 27
    /// onward, and 26 has no name. Null is never registered, and GetSplash treats it as "no
    /// splash".
    /// </summary>
    public enum SplashNames
    {
        SplashCoinShop,
        SplashEquipmentShop,
        SplashFinish,
        SplashGiveGift,
        SplashLevelEnd,
        SplashPartShop,
        SplashPause,
        UpgradeMenuSplash,
        SplashCategoryShop,
        SplashStarterPack,
        SplashSpecialEventInfo,
        SplashMessageBox,
        SplashYesNoMessageBox,
        SplashRateMe,
        SplashNoDailyLives,
        SplashTutorial_1,
        SplashTutorial_2,
        SplashTutorial_3,
        SplashTutorial_4,
        SplashTutorial_5,
        SplashStatistics,
        SplashHelpshiftInfo,
        SplashLockScreen,
        SplashSyncScreen,
        SplashUpdateScreen,
        SplashHelp,
        SplashCarbonPartDlg = 27,
        SplashCarbonPack,
        Null,
        SplashCouponReward,
        SplashADSMessage,
        SplashGameEventInfo,
        SplashSwitchLanguage,
        SplashGarage,
        SplashDevMenu,
        SplashTrophies,
        TophyTskNotification,
        SplashTrophiesComplete,
        StopADSOffer,
        BigfootOffer,
        DailyChallengeOffer,
        HalloweenEventOffer,
        HalloweenGift,
        HalloweenIsOverOffer,
        GetCandyOffer
    }
    /// <summary>
    /// Only the Instance getter assigns this cached reference.
    /// </summary>
    private static SplashController _instance;
    public static SplashController Instance
    {
        get
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, so
            // the next access after destruction searches the scene again. If no SplashController
            // is in the loaded scenes, the getter returns null.
            if (_instance == null)
            {
                _instance = FindObjectOfType<SplashController>();
            }
            return _instance;
        }

    }


    #region UIObject



    /// <summary>
    /// These are scene references set in the Inspector. init pairs each one with a SplashNames
    /// value. A field left empty is still registered, with a null value.
    /// </summary>
    public SplashCoinsShop                splashCoinsShop;

    public SplashEquipmentShop            splashEquipmentShop;

    public SplashFinish                   splashFinish;

    public SplashGiveGift                 splashGiveGift;

    public SplashLevelEnd                 splashLevelEnd;

    public SplashPartsShop                splashPartShop;

    public SplashPause                    splashPause;
    
    public SplashCategoryShop             splashCategoryShop;

    public SplashStarterPack              splashStarterPack;

    public SplashSpecialEventInfo         splashSpecialEventInfo;

    public SplashStatistics               splashStatistics;

    public SplashHelpshiftInfo            splashHelpShiftInfo;

    public SplashLockScreen               splashLockScreen;

    public SplashUpdateScreen             splashUpdateScreen;

    public SplashSyncScreen               splashSyncScreen;

    public SplashCouponReward             splashCouponReward;

    public MessageBox                     splashMessageBox;

    public YesNoMessageBox                splashYesNoMessageBox;

    public RateMe                        splashRateMe;


    public NoDailyLivesMessage                 splashNoDailyLivesMessage;
    public TrophyTskNotification         trophyTskNotification;

    public SplashTrophiesComplete     splashTrophiesComplete;
    public TutorialMenuSplash             splashTutorial_1;
    public TutorialMenuSplash             splashTutorial_2;
    public TutorialMenuSplash             splashTutorial_3;
    public TutorialMenuSplash             splashTutorial_4;
    public TutorialMenuSplash             splashTutorial_5;

    public SplashHelp                      splashHelp;

    public SplashCarbonPartDlg            splashCarbonPartDlg;

    public SplashCarbonPack               splashCarbonPack;

    public SplashADSMessage                splashADSMessage;

    /// <summary>
    /// This field has the SplashSpecialEventInfo type but is registered under SplashGameEventInfo,
    /// and add writes that name onto the component.
    /// </summary>
    public SplashSpecialEventInfo          splashGameEventInfo;

    public SplashSwitchLanguage            splashSwitchLanguage;

    public SplashDevMenu                   splashDevMenu;

    public SplashGarage                    splashGarage;

    public SplashTrophies                  splashTrophies;
    public StopADSOffer             stopADSOffer;

    public BigfootOffer             bigfootOffer;

    public DailyChallengeOffer      dailyChallengeOffer;

    public HalloweenEventOffer      halloweenEventOffer;

    public HalloweenGift            halloweenGift;

    public HalloweenIsOverOffer     halloweenIsOverOffer;

    public GetCandyOffer            getCandyOffer;

    #endregion

    /// <summary>
    /// init fills this from the fields above, and RegisterOpenedSplash(SplashBase) adds or replaces
    /// entries. Keys may map to null.
    /// </summary>
    private Dictionary<SplashName, SplashBase> AllSplashes = new Dictionary<SplashNames, SplashBase>();//stores all splashes
    /// <summary>
    /// The top entry is the visible splash. Enumerating a Stack goes from top to bottom, and the
    /// hide and re-show loops below rely on that order.
    /// </summary>
    private Stack<SplashBase> SplashesStack = new Stack<SplashBase>();//stores all opened splashes


    /// <summary>
    /// While one of these is on top, both RegisterOpenedSplash overloads return without opening
    /// anything. The close methods do not check this list.
    /// </summary>
    private List<SplashName> noClosedSplashes = new List<SplashNames>() { SplashName.SplashLockScreen, SplashName.SplashUpdateScreen};


    private void Awake()
    {
        init();
    }
    private void init()
    {
        // Clearing first stops Dictionary.Add in add from throwing on duplicate keys if init runs
        // again.
        AllSplashes.Clear();


        add(SplashName.SplashCoinShop               , this.splashCoinsShop);
        add(SplashName.SplashEquipmentShop          , this.splashEquipmentShop);
        add(SplashName.SplashFinish                 , this.splashFinish);
        add(SplashName.SplashGiveGift               , this.splashGiveGift);
        add(SplashName.SplashLevelEnd               , this.splashLevelEnd);
        add(SplashName.SplashPartShop               , this.splashPartShop);
        add(SplashName.SplashPause                  , this.splashPause);
        add(SplashName.SplashCategoryShop           , this.splashCategoryShop);
        add(SplashName.SplashStarterPack            , this.splashStarterPack);
        add(SplashName.SplashSpecialEventInfo       , this.splashSpecialEventInfo);
        add(SplashName.SplashStatistics             , this.splashStatistics);
        add(SplashName.SplashHelpshiftInfo          , this.splashHelpShiftInfo); 
        add(SplashName.SplashLockScreen             , this.splashLockScreen);
        add(SplashName.SplashSyncScreen             , this.splashSyncScreen);
        add(SplashName.SplashUpdateScreen           , this.splashUpdateScreen);
        add(SplashName.SplashCouponReward           , this.splashCouponReward);
        add(SplashName.SplashMessageBox             , this.splashMessageBox);
        add(SplashName.SplashYesNoMessageBox        , this.splashYesNoMessageBox);

        add(SplashName.SplashRateMe                 , this.splashRateMe);
        add(SplashName.SplashNoDailyLives           , this.splashNoDailyLivesMessage);
        add(SplashName.SplashTutorial_1             , this.splashTutorial_1);
        add(SplashName.SplashTutorial_2             , this.splashTutorial_2);
        add(SplashName.SplashTutorial_3             , this.splashTutorial_3);
        add(SplashName.SplashTutorial_4             , this.splashTutorial_4);
        add(SplashName.SplashTutorial_5             , this.splashTutorial_5);
        add(SplashName.SplashHelp                   , this.splashHelp);
        add(SplashName.SplashCarbonPartDlg         ,this.splashCarbonPartDlg);
        add(SplashName.SplashCarbonPack   ,         this.splashCarbonPack);
        add(SplashName.SplashADSMessage             , this.splashADSMessage);
        add(SplashName.SplashGameEventInfo          , this.splashGameEventInfo);
        add(SplashName.SplashSwitchLanguage         , this.splashSwitchLanguage);
        add(SplashName.SplashGarage                 , this.splashGarage);
        add(SplashName.SplashDevMenu                , this.splashDevMenu);
        add(SplashName.SplashTrophies               , this.splashTrophies);
        add(SplashName.TophyTskNotification, trophyTskNotification);
        add(SplashName.SplashTrophiesComplete       , this.splashTrophiesComplete);
        add(SplashName.StopADSOffer                 , this.stopADSOffer);
        add(SplashName.BigfootOffer                 , this.bigfootOffer);
        add(SplashName.DailyChallengeOffer          , this.dailyChallengeOffer);
        add(SplashName.HalloweenEventOffer          , this.halloweenEventOffer);
        add(SplashName.HalloweenGift                , this.halloweenGift);
        add(SplashName.HalloweenIsOverOffer         , this.halloweenIsOverOffer);
        add(SplashName.GetCandyOffer                , this.getCandyOffer);

    }


    /// <summary>
    /// Opens a splash that init registered. Unknown names, and names whose field was left empty,
    /// log an error and leave the stack unchanged. With hidePrevious set, every splash already on
    /// the stack is hidden, not only the top one, before the new one is pushed and shown.
    /// </summary>
    public void RegisterOpenedSplash(SplashName splashName)
    {
        if (AllSplashes.ContainsKey(splashName))
        {
            SplashBase tmp = GetTopSplash();
            if (tmp != null && noClosedSplashes.Contains(tmp.splashName))
            {
                return;//cant close it, dont open new splash
            }


            SplashBase sp = AllSplashes[splashName];
            Debug.Log("Now top splash is " + splashName);
            if (sp != null)
            {

                if (sp.hidePrevious)
                {
                    foreach (SplashBase b in SplashesStack)
                    {
                        b.hide_thisIsServiceMethod();
                        Debug.Log("Now hiding splash" + b.splashName);
                    }
                }
                SplashesStack.Push(sp);
                sp.show_thisIsServiceMethod();

            }
            else
            {
                Debug.LogError("Allsplashes attempt to display null splash " + splashName);
            }
        }
        else
        {
            Debug.LogError("Allsplashes doesnt contain " + splashName);
        }
    }



    /// <summary>
    /// Opens a splash passed in directly and stores it in AllSplashes under its own splashName. It
    /// replaces any component registered under that name, so GetSplash later returns this one. Once
    /// the lock check passes, the argument must not be null, because its fields are read.
    /// </summary>
    public void RegisterOpenedSplash(SplashBase splash)
    {
        SplashBase tmp = GetTopSplash();
        if (tmp != null && noClosedSplashes.Contains(tmp.splashName))
        {
            return;//cant close it, dont open new splash
        }


        AllSplashes[splash.splashName] = splash;

        if (splash.hidePrevious)
        {
            foreach (SplashBase b in SplashesStack)
            {
                b.hide_thisIsServiceMethod();
            }
        }
        SplashesStack.Push(splash);
        splash.show_thisIsServiceMethod();

    }

    /// <summary>
    /// Pops and hides the top splash, and does nothing when the stack is empty. The splashes below
    /// are re-shown only if the closed one had hidePrevious set, because only then were they
    /// hidden.
    /// </summary>
    public void CloseSplash()
    {

        if (CountOfOpenedSplases > 0)
        {
            SplashBase sp = SplashesStack.Pop();
            sp.hide_thisIsServiceMethod();
            SplashBase newTopSplash = GetTopSplash();
            // The new top and the splashes beneath it are shown again, down to and including the
            // first one that hid its own predecessors.
            if (newTopSplash != null && sp.hidePrevious)
            {
                // Trace with the stack A (hidePrevious), B, C (hidePrevious), bottom to top.
                // Closing C shows B and carries on, because B hides nothing. It then shows A and
                // stops. Anything under A was hidden by A and stays hidden.
                foreach (SplashBase b in SplashesStack)
                {
                    b.show_thisIsServiceMethod();//show previos splash that was hided
                    if (b.hidePrevious) break;
                }
            }
            else
            {
                Debug.Log("No more splashes to close!");
            }

        }

    }
    /// <summary>
    /// Removes every occurrence of the name anywhere in the stack and hides each one. The other
    /// splashes keep their order. Nothing changes if the name is not open.
    /// </summary>
    public void CloseSplash(SplashName splashName)
    {
        LinkedList<SplashBase> tmpStack = new LinkedList<SplashBase>();
        bool needToUnHidden = false;
        while (SplashesStack.Count > 0)
        {
            SplashBase tmpSplash = SplashesStack.Pop();
            if (tmpSplash.splashName != splashName)
            {
                // AddFirst rebuilds the bottom-to-top order. Popping C, B, A gives the list A, B,
                // C, and the Stack constructor pushes in that order, so C is on top again.
                tmpStack.AddFirst(tmpSplash);
                continue;
            }
            else
            {
                // Pops run from the top down, so if the name appears more than once, this flag
                // ends up taken from the lowest copy.
                needToUnHidden = tmpSplash.hidePrevious;
                tmpSplash.hide_thisIsServiceMethod();
            }
        }
        SplashesStack = new Stack<SplashBase>(tmpStack);
        // The new top is shown even when the removed splash was not the top one, and with it the
        // splashes beneath it, down to and including the first one that hid its own predecessors.
        if (HasOpenedSplases && needToUnHidden && GetTopSplash() != null)
        {
            foreach (SplashBase b in SplashesStack)
            {
                b.show_thisIsServiceMethod();
                if (b.hidePrevious) break;
            }
        }
    }
    /// <summary>
    /// Null returns null without a lookup. Any other name missing from AllSplashes makes the
    /// indexer throw KeyNotFoundException. A name registered with an empty field returns null.
    /// </summary>
    public SplashBase GetSplash(SplashName name)
    {
        if (name == SplashName.Null) { return null; }
        return AllSplashes[name];
    }
    /// <summary>
    /// return top opened (visible) splash
    /// </summary>
    public SplashBase GetTopSplash()
    {
        // An empty stack logs a message and returns null. The callers in this class check for null
        // before using the result.
        if (SplashesStack.Count > 0)
        {
            return SplashesStack.Peek();
        }
        else { Debug.Log("Stack of Splashes is empty(no open splashes)"); }
        return null;
    }
    /// <summary>
    /// Processing AndroidOn Back click Event.
    /// </summary>
    public bool HideTopSplash()
    {
        // Returns false when nothing is open or the top splash has canBeClosedByBackButton turned
        // off. Otherwise it returns whatever the splash's own AndroindBackButtonPress returns.
        SplashBase sp = GetTopSplash();
        if (sp != null && sp.canBeClosedByBackButton)
        {
            return sp.AndroindBackButtonPress();

        }
        return false;
    }
    /// <summary>
    /// Returns true if has opened  splashes in stack splashes
    /// </summary>
    public bool HasOpenedSplases
    {
        get
        {
            return this.CountOfOpenedSplases > 0;

        }
    }
    /// <summary>
    /// This count includes splashes that a hidePrevious splash above them is currently hiding.
    /// </summary>
    public int CountOfOpenedSplases
    {
        get
        {

            return SplashesStack.Count;
        }
    }
    /// <summary>
    /// Stores the pair even when splashBase is null, so the key always exists. Tagging the
    /// component with its name lets RegisterOpenedSplash(SplashBase) and the close methods match it
    /// by splashName. Adding the same name twice in one init pass throws.
    /// </summary>
    private void add(SplashName splashNames , SplashBase splashBase)
    {
        AllSplashes.Add(splashNames, splashBase);
        if (splashBase != null)
            splashBase.splashName = splashNames;
    }

}
