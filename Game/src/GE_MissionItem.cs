/*
 * Describes one mission. generate picks its type from a shared, seeded rotation and computes its
 * goal; getDescription fills the localized copy with progress and goal; the checkMissionParams_
 * methods test a reported value against that goal. The rotation in _missionTypeOrder is static,
 * built by the first generate call and reused by every later instance, so all missions index the
 * same sequence. Cumulative missions save their target per mission number in MGLocalStorage, so
 * regenerating the same number gives the same target even as lifetime totals grow. generate must
 * run before the description or checks, which read the fields it sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
//============================================================
// GAMEENGINE : GE_MissionItem
//
// each mission has info here
//============================================================
public class GE_MissionItem
{
    /// <summary>
    /// Fixed seed for Unity's global Random during generate, so the type rotation comes out the
    /// same on every launch.
    /// </summary>
    static int missionRotationSeed = 351651;

    public MISSION_TYPE missionType;

    public int missionNum
    {
        get { return _missionNum; }
    }
    public bool passed = false;

    int _missionNum = 0; // 0 would be mission 1, 1 would be mission 2 etc.
    int _goalParam = 0;
    int _progress;

    /// <summary>
    /// For cumulative types, how much was still needed when the mission was generated (target minus
    /// lifetime total); generate never leaves it below zero.
    /// </summary>
    int _goalDifference;

    /// <summary>
    /// Mission type order shared by all instances; filled once with up to 500 entries and indexed
    /// by mission number.
    /// </summary>
    private static List<int> _missionTypeOrder = new List<int>();

    //============================================================
    public int getReward()
    {
        // Integer halving makes the reward step up every two missions: with missionNum 5 the
        // reward is the base plus 2 increments.
        return GE_GameSettings.missionRewardBase + ((missionNum / 2) * GE_GameSettings.missionRewardInc);
    }

    //============================================================
    public void generate(int missionNum)
    {
        Debug.Log("generate mission > missionNum: " + missionNum);
        _missionNum = missionNum;
        // Captures a value from the current random state so Random can be reseeded at the end
        // instead of keeping the fixed seed.
        float originalRandSeed = UnityEngine.Random.value;
        UnityEngine.Random.seed = missionRotationSeed;

        List<MISSION_TYPE> missionTypes = new List<MISSION_TYPE>();
        missionTypes.Add(MISSION_TYPE.coinCombo);
        missionTypes.Add(MISSION_TYPE.coinCollected);
        missionTypes.Add(MISSION_TYPE.distance);
        missionTypes.Add(MISSION_TYPE.timeDrifting);
        missionTypes.Add(MISSION_TYPE.cumulativeCoins);
        missionTypes.Add(MISSION_TYPE.cumulativeDistance);
        missionTypes.Add(MISSION_TYPE.cumulativeDrifting);

        List<MISSION_TYPE> iteratedMissionTypes = new List<MISSION_TYPE>();
        // Starting as cumulativeCoins keeps that type from being the first entry.
        MISSION_TYPE priorType = MISSION_TYPE.cumulativeCoins;

        int failSafe = 0;
        // Runs only while the shared order is empty. Types are drawn like cards from a bag of all
        // seven, refilled when empty. A draw equal to the previous type is discarded and r steps
        // back so it does not count, so consecutive entries always differ.
        if(_missionTypeOrder.Count < 1)
        for (int r = 0; r < 500; r++)
        {
            if(iteratedMissionTypes.Count < 1)
            {
                iteratedMissionTypes.AddRange(missionTypes);
            }

            MISSION_TYPE currType = MGTools.getRandomElementFromList(iteratedMissionTypes);
            iteratedMissionTypes.Remove(currType);

            if(currType != priorType)
            {
                _missionTypeOrder.Add((int)currType);
            }
            else
            {
                r -= 1;
            }
            priorType = currType;
            failSafe++;
            // Caps total draws at 1000 in case discards keep the loop from reaching 500 entries.
            if (failSafe > 1000)
            {
                break;
            }
        }

        int modder = 0;
        // Past the end of the order, modder is the largest multiple of the count not above the
        // mission number, so the index wraps: with 500 entries, mission 1203 uses entry 203.
        if (_missionTypeOrder.Count - 1 < _missionNum)
        {
            modder = (_missionNum / _missionTypeOrder.Count) * _missionTypeOrder.Count;
        }

        missionType = (MISSION_TYPE)_missionTypeOrder[_missionNum - modder];
        switch (missionType)
        {
            case MISSION_TYPE.coinCollected:
                // Per-run goals grow linearly with mission number and are truncated to int. For
                // example, mission index 10 needs 20 coins.
                _goalParam = (int)(5 + _missionNum * 1.5f);
                break;

            case MISSION_TYPE.coinCombo:
                _goalParam = (int)(5 + _missionNum * 0.50f);
                break;

            case MISSION_TYPE.distance:
                // Mission index 3 gives 1100.
                _goalParam = (int)(200 + _missionNum * 300f); // feet
                break;

            case MISSION_TYPE.timeDrifting:
                _goalParam = (int)(5 + _missionNum * 1.2f); // in seconds
                break;

            case MISSION_TYPE.timeOnTrack:
                _goalParam = (int)(3 + _missionNum * 0.25f); // in seconds
                break;
            case MISSION_TYPE.cumulativeCoins:
                // A stored anchor of 0 means none exists yet, so the target is computed once from
                // the current lifetime total and saved under this mission number. Later calls
                // reuse the saved value.
                int coinsAnchor = MGLocalStorage.getInt("cumulativeCoinsAnchor_" + _missionNum, 0);

                if(coinsAnchor == 0)
                {
                    coinsAnchor = generateCumulativeRollOverValue(
                        GE_GameSettings.totalCoinsAllTime,
                        200 * (1 + missionNum / 10));

                    MGLocalStorage.setInt("cumulativeCoinsAnchor_" + _missionNum, coinsAnchor);
                }

                _goalParam = coinsAnchor;
                if(_goalParam < 0)
                {
                    _goalParam = 50;
                }
                _goalDifference = _goalParam - GE_GameSettings.totalCoinsAllTime;
                // If lifetime coins have already reached the saved target, the target moves to one
                // past the total, so the mission still needs one coin.
                if (_goalDifference <= 0)
                {
                    _goalDifference = 1;
                    _goalParam = GE_GameSettings.totalCoinsAllTime + 1;
                }
                break;

            case MISSION_TYPE.cumulativeDistance:

                int distAnchor = MGLocalStorage.getInt("cumulativeDistAnchor_" + _missionNum, 0);

                if (distAnchor == 0)
                {
                    distAnchor = generateCumulativeRollOverValue(
                        GE_GameSettings.totalDistance,
                        5000 * (1 + missionNum / 10));

                    MGLocalStorage.setInt("cumulativeDistAnchor_" + _missionNum, distAnchor);
                }

                _goalParam = distAnchor;
                if (_goalParam <= 0)
                {
                    _goalParam = 400;
                }
                _goalDifference = _goalParam - GE_GameSettings.totalDistance;
                Debug.Log("_goalDifference: " + _goalDifference);
                // Unlike the coin case, a passed target is only logged here; the clamp after the
                // switch then sets the difference to 0.
                if( _goalDifference < 0)
                {
                    Debug.LogError("### cumulativeDistance > goal difference is negative");
                }
                break;

            case MISSION_TYPE.cumulativeDrifting:
                int driftAnchor = MGLocalStorage.getInt("cumulativeDriftAnchor_" + _missionNum, 0);

                if (driftAnchor == 0)
                {
                    driftAnchor = generateCumulativeRollOverValue(
                        (int)GE_GameSettings.totalDriftingTime,
                        40 * (1 + missionNum / 10));

                    MGLocalStorage.setInt("cumulativeDriftAnchor_" + _missionNum, driftAnchor);
                }

                _goalParam = driftAnchor;
                if(_goalParam <= 0)
                {
                    _goalParam = 25;
                }
                _goalDifference = _goalParam - (int)GE_GameSettings.totalDriftingTime;
                if (_goalDifference < 0)
                {
                    Debug.LogError("### cumulativeDrifting > goal difference is negative");
                }
                break;

            default:
                break; //end of default
        } //end of switch

        if (_goalDifference < 0)
        {
            _goalDifference = 0;
        }
        // Reseeds with the value captured at the start, scaled to an int, so later random calls
        // elsewhere do not replay the fixed-seed sequence.
        UnityEngine.Random.seed = (int)(originalRandSeed * 10000f);
    } //end of generate

    //============================================================
    int generateCumulativeRollOverValue(int coreVal, int multiplier)
    {
        // Rounds coreVal down to a multiple of multiplier, adds half a step when within half a
        // step of the next multiple, then adds a full step. With multiplier 200, 1234 gives 1200
        // then 1400. 1380 is 20 short of 1400, so it gives 1300 then 1500. For non-negative
        // coreVal the result already exceeds it; the checks below add further steps if it does
        // not.
        int leftOver = coreVal % multiplier;
        int retVal = coreVal - leftOver;

        if ((multiplier - leftOver) < (multiplier / 2))
        {
            retVal += (multiplier / 2);
        }

        retVal += multiplier;

        if (retVal <= coreVal)
        {
            retVal += multiplier;
        }
        if (retVal <= coreVal)
        {
            retVal += multiplier;
        }
        if (retVal <= coreVal)
        {
            retVal += multiplier;
        }
        return retVal;
    }

    //============================================================
    public string getDescription()
    {
        string ret = string.Empty;
        // goalShown differs from _goalParam for distance types, which show a tenth of the stored
        // value.
        int goalShown = _goalParam;

        switch (missionType)
        {
            case MISSION_TYPE.coinCollected:
                ret = GE_CopyDeck.MissionTypeCoinsCollected;
                break;

            case MISSION_TYPE.coinCombo:
                ret = GE_CopyDeck.MissionTypeCoinCombo;
                break;

            case MISSION_TYPE.distance:
                ret = GE_CopyDeck.MissionTypeDistance;
                // A distance goal of 1100 is shown as 110.
                goalShown = (int)Mathf.Floor(_goalParam / 10f);
                break;

            case MISSION_TYPE.timeDrifting:
                ret = GE_CopyDeck.MissionTypeTimeDrifting;
                break;

            case MISSION_TYPE.cumulativeCoins:
                // _progress is refreshed only for cumulative types; for the others it keeps
                // whatever value it already holds.
                _progress = GE_GameSettings.totalCoinsAllTime;
                ret = GE_CopyDeck.MissionTypeCumulativeCoins;
                break;

            case MISSION_TYPE.cumulativeDistance:
                _progress = GE_GameSettings.totalDistanceAdjusted;
                goalShown = _goalParam / 10;
                ret = GE_CopyDeck.MissionTypeCumulativeDistance;
                break;

            case MISSION_TYPE.cumulativeDrifting:
                _progress = (int)GE_GameSettings.totalDriftingTime;
                ret = GE_CopyDeck.MissionTypeCumulateDrift;
                break;
        }

        // The copy uses # for progress and ^ for the goal. n0 formats with group separators and no
        // decimals in the current culture.
        ret = ret.Replace("#", _progress.ToString("n0"));
        ret = ret.Replace("^", goalShown.ToString("n0"));
        return ret;
    }

    //============================================================
    // check checking functions...
    public bool checkMissionParams_coinCombo(int inVal)
    {
        // Each check returns true only when the mission's type matches and inVal reaches the goal;
        // for any other type it returns false.
        if (missionType == MISSION_TYPE.coinCombo)
        {
            if (inVal >= _goalParam)
            {
                return true;
            }
        }
        return false;
    }
    public bool checkMissionParams_coinCollected(int inVal)
    {
        if (missionType == MISSION_TYPE.coinCollected)
        {
            if (inVal >= _goalParam)
            {
                return true;
            }
        }

        // Cumulative coin missions compare inVal with the gap recorded at generate time, not with
        // the absolute target.
        if(missionType == MISSION_TYPE.cumulativeCoins)
        {
            if(inVal >= _goalDifference)
            {
                return true;
            }
        }

        return false;
    }
    public bool checkMissionParams_distance(float inVal)
    {
        if (missionType == MISSION_TYPE.distance)
        {
            if (inVal >= _goalParam)
            {
                return true;
            }
        }

        // As with coins, the cumulative case measures inVal against the remaining gap from
        // generate.
        if (missionType == MISSION_TYPE.cumulativeDistance)
        {
            if (inVal >= _goalDifference)
            {
                return true;
            }
        }
        return false;
    }
    public bool checkMissionParams_onTrackTime(float inVal)
    {
        if (missionType == MISSION_TYPE.timeOnTrack)
        {
            if (inVal >= _goalParam)
            {
                return true;
            }
        }
        return false;
    }
    public bool checkMissionParams_timeSpentDrifting(float inVal)
    {
        if (missionType == MISSION_TYPE.timeDrifting)
        {
            if (inVal >= _goalParam)
            {
                return true;
            }
        }

        if (missionType == MISSION_TYPE.cumulativeDrifting)
        {
            if (inVal >= _goalDifference)
            {
                return true;
            }
        }
        return false;
    }
}
