/*
 * Keeps two upgrade levels in PlayerPrefs and turns each into shield time or turning speed, which
 * grows by an equal step per level from a base toward a maximum. The level getters seed a missing
 * level at 1, and the other methods read levels through them.
 */
using UnityEngine;

public class DataController
{
    public static int Get_ST_Level()
    {
        // A missing key is saved as 1, so later reads and increments start from level 1.
        if (!PlayerPrefs.HasKey(ST_Level_PPK))
        {
            PlayerPrefs.SetInt(ST_Level_PPK, 1);
            return 1;
        }
        return PlayerPrefs.GetInt(ST_Level_PPK);
    }

    public static int Get_TS_Level()
    {
        if (!PlayerPrefs.HasKey(TS_Level_PPK))
        {
            PlayerPrefs.SetInt(TS_Level_PPK, 1);
            return 1;
        }
        return PlayerPrefs.GetInt(TS_Level_PPK);
    }

    public static float GetShieldTime()
    {
        int ShieldTimeLvl = Get_ST_Level();
        // The step is (50 - 5) / 30 = 1.5, so level 1 gives 6.5 and level 30 gives 50.
        float IncreaseTimeBy = (maxShieldTime - originalShieldTime) / Max_ST_Level;
        float shieldTime = originalShieldTime;
        for (int i = 0; i < ShieldTimeLvl; i++)
        {
            shieldTime += IncreaseTimeBy;
        }

        return shieldTime;
    }

    public static float GetTurningSpeed()
    {
        int TurningSpeedLvl = Get_TS_Level();
        // The step is (500 - 150) / 30, about 11.67, so level 1 gives about 161.67 and level 30
        // gives 500.
        float IncreaseSpeedBy = (maxTurningSpeed - originalTurningSpeed) / Max_TS_Level;
        float turningSpeed = originalTurningSpeed;
        for (int i = 0; i < TurningSpeedLvl; i++)
        {
            turningSpeed += IncreaseSpeedBy;
        }

        return turningSpeed;
    }

    public static void Increase_ST_Level(int increaseAmount)
    {
        // Reading through Get_ST_Level stores the default of 1 when the key is absent, so a first
        // increase by 1 saves 2.
        PlayerPrefs.SetInt(ST_Level_PPK, Get_ST_Level() + increaseAmount);
    }

    public static void Increase_TS_Level(int increaseAmount)
    {
        PlayerPrefs.SetInt(TS_Level_PPK, Get_TS_Level() + increaseAmount);
    }

    #region Fields
    private static float originalShieldTime = 5f;
    private static float maxShieldTime = 50f;

    private static float originalTurningSpeed = 150f;
    private static float maxTurningSpeed = 500f;

    private const string ST_Level_PPK = "ST_LEVEL_KEY";
    private const string TS_Level_PPK = "TS_LEVEL_KEY";

    public const float Max_ST_Level = 30f;
    public const float Max_TS_Level = 30f;
    #endregion
}
