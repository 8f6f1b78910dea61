/*
 * BeginTask hands out task id zero; EndTask accepts that id and returns.
 */
using UnityEngine;

public class BackgroundTask
{
    public static ulong BeginTask()
    {
        return 0;
    }

    public static void EndTask(ulong taskId)
    {
    }
}
