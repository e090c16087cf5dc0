/*
 * Sets the volume of the SFX, Music or Dialog VCA in the FMOD mixer, using a fixed VCA path for
 * each category.
 */
using FMODUnity;

public class Volume
{
    public enum VolumeCategory { SFX, Music, Dialog };

    private static string CategoryToVCAPath(VolumeCategory category)
    {
        switch (category)
        {
            case VolumeCategory.SFX:
                return "vca:/SFX";
            case VolumeCategory.Music:
                return "vca:/Music";
            case VolumeCategory.Dialog:
                return "vca:/Dialog";
        }

        return "";
    }

    public static void SetVolume(VolumeCategory category, float volume)
    {
        // FMOD treats the value as a linear gain, where 0 is silent and 1 is the authored level.
        RuntimeManager.GetVCA(CategoryToVCAPath(category)).setVolume(volume);
    }
}
