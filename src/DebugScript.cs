/*
 * Editor helper that, at start, logs as an error whether the keytool command can be run from a
 * shell. Commands go through cmd on the Windows editor and through bash -c on every other
 * platform, and the shell's exit code decides the result.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class DebugScript : MonoBehaviour
{

    // Use this for initialization
    private void Start()
    {
        Debug.LogError(DoesCommandExist("keytool"));
    }
    /// <summary>
    /// Starts the command through the shell with a visible window and returns at once, without
    /// waiting or reading an exit code.
    /// </summary>
    private void Execute(string command)
    {
        Process process = new Process();

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            process.StartInfo.FileName = "cmd";
            process.StartInfo.Arguments = command;
        }
        else
        {
            process.StartInfo.FileName = "bash";
            process.StartInfo.Arguments = "-c " + command;
        }
        Debug.LogError(process.StartInfo.Arguments);




        process.StartInfo.UseShellExecute = true;
        process.StartInfo.CreateNoWindow = false;

        // Start the process
        process.Start();
    }
    private static bool DoesCommandExist(string command)
    {
        using Process process = new Process();

        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            process.StartInfo.FileName = "cmd";
            process.StartInfo.Arguments = "/C" + command;
        }
        else
        {
            process.StartInfo.FileName = "bash";
            process.StartInfo.Arguments = "-c " + command;
        }
        Debug.LogError(process.StartInfo.Arguments);





        process.StartInfo.UseShellExecute = false;
        process.StartInfo.CreateNoWindow = true;

        // Start the process and wait for it to finish
        process.Start();
        // Blocks the calling thread until the shell exits, so ExitCode can be read.
        process.WaitForExit();

        // On Windows only exit code 0 counts as present. Under bash only 127, the shell's
        // command-not-found code, counts as missing, so a command that runs and exits with 1 still
        // returns true.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.LogError(process.ExitCode);
            return process.ExitCode == 0;
        }
        else
        {
            return process.ExitCode != 127;
        }

    }

}
