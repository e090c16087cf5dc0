/*
 * Static music director that keeps one FMOD music event playing, re-chosen every few seconds from
 * game state, and feeds it parameters stored per region. Regions are kept in priority order:
 * EnterRegion moves one to the front and ExitRegion moves it to the back. Outside the tutorial and
 * the Decibel puzzle, the front region's event plays. Collider components write binary and blend
 * values into the stored parameters, and UpdateFMODParameters copies the values of the region that
 * matches the playing event onto it. BeginGameMusic starts the polling routine, and EndGameMusic
 * stops it, zeroes every value and stops the music.
 */
using FMODUnity;
using PRIDETIX.Common.Utility;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Music
{
    /// <summary>
    /// Stored state for one music event: its binary parameters form an exclusive selection within
    /// the region, and its blend parameters are independent continuous values.
    /// </summary>
    private class MusicRegion
    {
        public string eventPath;
        public List<MusicParameter> binaryParameters;
        public List<MusicParameter> blendParameters;

        public MusicRegion(string newEventPath) 
        { 
            eventPath = newEventPath;
            binaryParameters = new List<MusicParameter>();
            blendParameters = new List<MusicParameter>();
        }
    }

    private class MusicParameter
    {
        public string id;
        public float value;

        public MusicParameter(string newID)
        {
            id = newID;
            value = 0f;
        }
    }

    /// <summary>
    /// Event played while the tutorial is unfinished; it is not one of the regions, so no stored
    /// parameters are pushed to it.
    /// </summary>
    private static string _tutorialEventPath = "event:/Music/Tutorial";
    /// <summary>
    /// List order is priority, and index 0 is the region whose event plays. Initialize fills it
    /// with three regions that are only ever reordered afterwards, so index 0 is always valid.
    /// </summary>
    private static List<MusicRegion> _regions = new List<MusicRegion>();

    private static FMOD.Studio.EventInstance _currentMusicEvent;

    private static IEnumerator _gameMusicRoutine;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Initialize()
    {
        // Re-initialize upon domain reload/play.
        _regions.Clear();

        MusicRegion forest = new MusicRegion("event:/Music/Forest");
        forest.binaryParameters.Add(new MusicParameter("Forest_Heights"));
        forest.binaryParameters.Add(new MusicParameter("Forest_VillageAndFarm"));
        forest.binaryParameters.Add(new MusicParameter("Forest_Camp"));
        forest.binaryParameters.Add(new MusicParameter("Forest_Swamp"));
        _regions.Add(forest);

        MusicRegion snow = new MusicRegion("event:/Music/Snow");
        snow.binaryParameters.Add(new MusicParameter("Snow_Town"));
        snow.binaryParameters.Add(new MusicParameter("Snow_Lake"));
        snow.blendParameters.Add(new MusicParameter("Snow_Altitude"));
        _regions.Add(snow);

        MusicRegion city = new MusicRegion("event:/Music/City");
        city.blendParameters.Add(new MusicParameter("City_Old"));
        city.blendParameters.Add(new MusicParameter("City_Factory"));
        city.blendParameters.Add(new MusicParameter("City_Mod"));
        _regions.Add(city);

        Quitting.quitToMenuEvent.AddListener(QuitReceived);
    }

    static void QuitReceived()
    {
        EndGameMusic();
    }

    public static void BeginGameMusic()
    {
        // The null check keeps repeated calls, such as one from each Music_Starter, from running
        // the routine twice.
        if (_gameMusicRoutine == null)
        {
            _gameMusicRoutine = GameMusicRoutine();
            CoroutineRunner.RunCoroutine(_gameMusicRoutine);
        }
    }
    /// <summary>
    /// Resetting every stored value means a later BeginGameMusic starts with all parameters at 0
    /// until the colliders report again.
    /// </summary>
    public static void EndGameMusic()
    {
        if(_gameMusicRoutine != null)
        {
            CoroutineRunner.StopCoroutine(_gameMusicRoutine);
            _gameMusicRoutine = null;
        }

        foreach (MusicRegion region in _regions)
        {
            foreach (MusicParameter parameter in region.binaryParameters)
            {
                parameter.value = 0f;
            }

            foreach (MusicParameter parameter in region.blendParameters)
            {
                parameter.value = 0f;
            }
        }

        StopCurrentEvent();
    }

    public static void EnterRegion(string path)
    {
        // Example: with the order Forest, Snow, City, EnterRegion on the Snow path gives Snow,
        // Forest, City, and the routine switches to the Snow event on its next pass. An unknown
        // path changes nothing.
        MusicRegion region = _regions.Find(x => x.eventPath == path);
        if(region != null)
        {
            _regions.Remove(region);
            _regions.Insert(0, region);
        }
    }
    public static void ExitRegion(string path)
    {
        // The region moves to the back and is not removed, so its stored values are kept, and the
        // next region in the list takes over.
        MusicRegion region = _regions.Find(x => x.eventPath == path);
        if (region != null)
        {
            _regions.Remove(region);
            _regions.Add(region);
        }
    }

    public static void UpdateBlendParameter(string id, float value, string eventPath)
    {
        MusicRegion region = _regions.Find(x => x.eventPath == eventPath);
        if (region != null)
        {
            MusicParameter parameter = region.blendParameters.Find(x => x.id == id);
            if (parameter != null)
            {
                parameter.value = value;
            }
        }

        // Values are pushed even when nothing matched, and they reach FMOD only for the region
        // whose event is playing now.
        UpdateFMODParameters();
    }
    public static void UpdateBinaryParameter(string id, bool on, string eventPath)
    {
        MusicRegion region = _regions.Find(x => x.eventPath == eventPath);
        if (region != null)
        {
            MusicParameter parameter = region.binaryParameters.Find(x => x.id == id);
            if (parameter != null)
            {
                // Turning one on is exclusive: for example, Forest_Camp on sets Camp to 1 and
                // Heights, VillageAndFarm and Swamp to 0. Turning one off zeroes only that
                // parameter.
                if (on)
                {
                    foreach (MusicParameter parameterToUpdate in region.binaryParameters)
                    {
                        if (parameter == parameterToUpdate)
                        {
                            parameterToUpdate.value = 1f;
                        }
                        else
                        {
                            parameterToUpdate.value = 0f;
                        }
                    }
                }
                else
                {
                    parameter.value = 0f;
                }
            }
        }

        UpdateFMODParameters();
    }

    private static void UpdateFMODParameters()
    {
        FMOD.Studio.ParameterInstance parameterInstance;

        // Only the region whose path equals the playing event's path is written, and any parameter
        // that event lacks fails the result check and is skipped.
        foreach (MusicRegion region in _regions)
        {
            string path = GetEventInstancePath(_currentMusicEvent);
            if(region.eventPath == path)
            {
                foreach (MusicParameter parameter in region.binaryParameters)
                {
                    if(_currentMusicEvent.getParameter(parameter.id, out parameterInstance) == FMOD.RESULT.OK)
                    {
                        parameterInstance.setValue(parameter.value);
                    }
                }

                foreach (MusicParameter parameter in region.blendParameters)
                {
                    if (_currentMusicEvent.getParameter(parameter.id, out parameterInstance) == FMOD.RESULT.OK)
                    {
                        parameterInstance.setValue(parameter.value);
                    }
                }
            }
        }
    }

    private static IEnumerator GameMusicRoutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            string path = GetEventInstancePath(_currentMusicEvent);
            // The checks run in priority order: the Decibel puzzle silences the music, then the
            // tutorial event is chosen, then the front region's event. An event is restarted only
            // when the playing path differs, so an unchanged choice keeps playing without a
            // restart.
            if (InDecibel())
            {
                StopCurrentEvent();
            }
            else if (InTutorial())
            {
                if (path != _tutorialEventPath)
                {
                    StopCurrentEvent();
                    StartEvent(_tutorialEventPath);
                }
            }
            else if (path != _regions[0].eventPath)
            {
                StopCurrentEvent();
                StartEvent(_regions[0].eventPath);
            }

            // Pushing again on every pass applies the stored values to an event that has just
            // started.
            UpdateFMODParameters();

            // With the one-second wait at the top, each pass takes about four seconds, so a region
            // change can take that long to be heard.
            yield return new WaitForSeconds(3f);
        }
    }

    private static void StopCurrentEvent()
    {
        _currentMusicEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        _currentMusicEvent.release();
    }

    private static void StartEvent(string eventPath)
    {
        _currentMusicEvent = RuntimeManager.CreateInstance(eventPath);
        _currentMusicEvent.start();
    }

    private static bool InTutorial()
    {
        // The tutorial counts as running until this custom value equals exactly 1.
        if(CustomValues.GetCustomValue("AssistingGrandpa.Complete") == 1)
        {
            return false;
        }

        return true;
    }
    private static bool InDecibel()
    {
        if(CustomValues.GetCustomValue("LordDecibel.InPuzzle") == 1)
        {
            return true;
        }

        return false;
    }

    private static string GetEventInstancePath(FMOD.Studio.EventInstance instance)
    {
        string path;

        FMOD.Studio.EventDescription description;
        instance.getDescription(out description);
        description.getPath(out path);

        return path;
    }

}
