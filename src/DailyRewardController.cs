/*
 * Shows a daily login reward that grows with each consecutive day and pays it as coins. Init reads
 * PlayerPrefs to decide whether a gift is due, CheckDayReward picks the streak day, and GetReward
 * saves the new state, lights the day markers and starts Rewarding, which counts coins up over two
 * seconds.
 */
using BeltezaGames;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardController : MonoBehaviour
{
  /// <summary>
  /// One marker per streak day; GetReward activates the first recivedAmount of them.
  /// </summary>
  [SerializeField]
  private List<GameObject> DayDons = new List<GameObject>();
  /// <summary>
  /// Coins for each streak day, indexed by day minus one; its count sets the cycle length.
  /// </summary>
  [SerializeField]
  private List<int> RewardsAmount = new List<int>();
	public int recivedAmount;
  public DateTime LastReceivedDateTime;
  [SerializeField]
  private GameObject root;
  private bool isBlocked;
  [SerializeField]
  private Text coinTxt;
  public static DailyRewardController Instance;

  private void Awake() => DailyRewardController.Instance = this;

  public void Init()
  {
    // The very first launch only sets this flag and gives no reward.
    if (!PlayerPrefs.HasKey("FirstEnterGame"))
    {
      PlayerPrefs.SetInt("FirstEnterGame", 1);
    }
    else
    {
      if (PlayerPrefs.GetInt("isBlockedReward") == 1)
        this.isBlocked = true;
      else
        this.isBlocked = false;
      if (this.isBlocked)
        return;
      this.coinTxt.text = CoinManager.Instance.Coins.ToString();
      if (PlayerPrefs.HasKey("LastGiftTime"))
      {
        this.LastReceivedDateTime = DateTime.Parse(PlayerPrefs.GetString("LastGiftTime"));
        // A saved day later than today in the same month sets isBlockedReward, so every later Init
        // returns at the check above.
        if (this.LastReceivedDateTime.Day > DateTime.Now.Day && this.LastReceivedDateTime.Month == DateTime.Now.Month)
        {
          PlayerPrefs.SetInt("isBlockedReward", 1);
          return;
        }
        // Already rewarded today.
        if (this.LastReceivedDateTime.Day == DateTime.Now.Day && this.LastReceivedDateTime.Month == DateTime.Now.Month)
          return;
      }
      this.recivedAmount = PlayerPrefs.GetInt("receivedRewards", 0);
      // Once the streak reaches the list length it restarts, so the next gift is day 1.
      if (this.recivedAmount >= this.RewardsAmount.Count)
        this.recivedAmount = 0;
      if (this.recivedAmount > 0)
        this.CheckDayReward();
      else
        this.GetReward(1);
    }
  }

  public void CloseRevardDown() => this.root.SetActive(false);

  public void CheckDayReward()
  {
    // A gift yesterday continues the streak, so with recivedAmount 3 this gives day 4; a longer
    // gap restarts at day 1.
    if (DateTime.Now.AddDays(-1.0).Day == this.LastReceivedDateTime.Day && DateTime.Now.AddDays(-1.0).Month == this.LastReceivedDateTime.Month)
      this.GetReward(this.recivedAmount + 1);
    else if (this.LastReceivedDateTime.Day == DateTime.Now.Day && this.LastReceivedDateTime.Month == DateTime.Now.Month)
      return;
    else
      this.GetReward(1);
  }

  public void GetReward(int number)
  {
    this.root.SetActive(true);
    this.recivedAmount = number;
    this.LastReceivedDateTime = DateTime.Now;
    // Only the date is saved, so later checks compare calendar days, not elapsed hours.
    PlayerPrefs.SetString("LastGiftTime", this.LastReceivedDateTime.ToLongDateString());
    PlayerPrefs.SetInt("receivedRewards", this.recivedAmount);
    for (int index = 0; index < this.recivedAmount; ++index)
      this.DayDons[index].SetActive(true);
    this.StartCoroutine(this.Rewarding(this.RewardsAmount[this.recivedAmount - 1]));
  }

  private IEnumerator Rewarding(int amount)
  {
    SoundManager.Instance.PlaySound(SoundManager.Instance.rewarded, true, 1f);
    float time = 2f;
    float timeCounter = time;
    int referenceCoins = CoinManager.Instance.Coins;
    int targetCoins = CoinManager.Instance.Coins + amount;
    float coinsAddedTemp = 0.0f;
    // For example, an amount of 100 over 2 seconds adds 50 coins per second, spread across frames.
    float coinsOneSecond = amount / time;
    while (timeCounter > 0.0f)
    {
      timeCounter -= Time.deltaTime;
      coinsAddedTemp += coinsOneSecond * Time.deltaTime;
      int addedCoins = Mathf.RoundToInt(coinsAddedTemp);
      int estimatedCoins = addedCoins + referenceCoins;
      if (estimatedCoins > targetCoins)
        estimatedCoins = targetCoins;
      // Adds only the part not yet credited, and the cap above keeps the total from passing
      // targetCoins.
      int difference = Mathf.Abs(estimatedCoins - CoinManager.Instance.Coins);
      if (difference > 0)
      {
        CoinManager.Instance.AddCoins(difference);
        this.coinTxt.text = CoinManager.Instance.Coins.ToString();
      }
      yield return null;
    }
  }
}
