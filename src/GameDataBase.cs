/*
 * Holds the player's saved and per-session values as public fields that other scripts read and
 * change directly. The two coin properties return their backing fields, and a negative value is
 * reset to zero on read. gameCount and gameScore5Count are static, so every instance shares one
 * copy of each.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataBase : MonoBehaviour
{
    //统计游戏场次，用于插屏广告
    public static int gameCount;
    //统计游戏得分超过5分的场次，超过5分才算游戏成功的一把，在此界面退出不触发插屏广告,现在已废弃该数值的用法
    public static int gameScore5Count;
    public int currentScore;

    //当前设备的最高得分
    public int bestScore;
    //每天一共可以看16次广告领道具，记录下还能使用的次数
    public int canUseAdsCount;

    //当天最高分
    public int todayBestScore;

    //昨日最高分
    public int todayLastScore;

    //玩家持有的复活卡
    public int playerReviveCard;

    //当前猫粮数量
    public int catCanNum;

    //当前界面上的金币数量
    public int goldCoin;
    //玩家持有的金币数量--需要跑马灯
    public int PlayerHaveGoldCoin
    {
        get
        {
            // A negative count is written back as zero before it is returned, so reading the
            // property can change the field. There is no setter, so amounts are changed through
            // playerHaveGoldCoin itself.
            if (playerHaveGoldCoin < 0)
            {
                playerHaveGoldCoin = 0;
            }
            return playerHaveGoldCoin;
        }
    }
    //当前界面上的金币数量--不需要跑马灯
    public int GoldCoin
    {
        get
        {
            // Same clamp as PlayerHaveGoldCoin: a negative value is stored back as zero on read,
            // while the setter stores any value unchanged.
            if (goldCoin < 0)
            {
                goldCoin = 0;
            }
            return goldCoin;
        }
        set
        {
            goldCoin = value;
        }
    }

    public int adxAddgoldCount;

    public int todayx2Gift;
    //声音以及游戏设置
    public int isFirstIn;

    //每日任务,需要初始化
    //玩家持有的金币数量
    public int playerHaveGoldCoin;

    //7天福利
    public int get7dayGiftDate;

    public int isTakeGift;

    #region 死亡礼物的记录存储

    public List<int> dontHaveSkinID = new List<int>();
    //每日死亡的增量
    public int todayDeadGiftIndex;

    public double todayDeadGiftDate;

    //对应玩家死亡数时存储下的时间   玩家死亡数 ：<日期，1> 存储的是20210322，但是因为Playerprefs没有日期类型，只能存储为int，转换方式 （年 / 100 % 100）*10000 + 月 * 100 + 日，即202103022
    public Dictionary<int, int> todayDeadGiftTimeFreezed = new Dictionary<int, int>();
    #endregion

    public int skinItemNum;

    public int animalItemNum;

    public int currentSkinIDOnUse;
    #region 轮转相关
    //轮转每日赌注
    public int todayWheelBetInt;
    //每日轮转赠送
    public int todayFreeWheelInt;
    #endregion
    //关卡内每种颜色需要持续的局数
    public List<int> enemyLiveCountPerLv = new List<int>();

    //声音以及游戏设置
    public int musicOnID;

    public int effectOnID;

    //是否轮转中
    public int wheeling;


}
