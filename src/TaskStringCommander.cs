/*
 * Identifies the connected controller over the platform Bluetooth serial link and puts it into its
 * bootloader, as coroutines overriding TaskCommanderBase. FindController checks the reply against
 * DownloadControllerName, records the version in _DownloadFirmwareVersion and sets
 * newTypeDownloadProcess, which EnterBootloader reads to choose its handshake, so FindController
 * has to run first. Both report through the shared CoroutineBool by setting it to true on success;
 * FindController never sets it to false itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

//TaskStringCommander
public class TaskStringCommander : TaskCommanderBase
{
    /// <summary>
    /// Filled by Instance on its first successful lookup.
    /// </summary>
    static TaskStringCommander _instance;

    public bool debugNow;


    #region public functions
    public TaskStringCommander()
    {
    }

    /// <summary>
    /// A run of '#' characters written as one block to request the bootloader in FindController's
    /// first case.
    /// </summary>
    public static readonly string bootloader = "########################################";

    public static TaskStringCommander Instance
    {
        get
        {
            // Searches the scene and caches the result; if none exists it logs an error, returns
            // null and searches again on the next call.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(TaskStringCommander)) as TaskStringCommander;

                if (_instance == null)
                {
                    Debug.LogError("Problem during the creation of " + typeof(TaskStringCommander).ToString());
                }
            }

            return _instance;
        }
    } 

    protected override IEnumerator FindController(CoroutineBool succeed)
    {
        PlatformPluginsManager.bluetooth.SetReadTimeout(1000);

        switch (TaskCommanderBase.DownloadControllerName)
        {
            case "CM-100":
                PlatformPluginsManager.bluetooth.ChangeBaudrate(SerialPortCTRL.DEFAULT_BAUDRATE);

                PlatformPluginsManager.bluetooth.DiscardInBuffer(true);
                if (PlatformPluginsManager.bluetooth.WriteSafe(bootloader, true) == false)
                {
                    yield break;
                }

                // Pauses so the reply can arrive before _CheckCM100BootloaderMessage reads only
                // what is already buffered.
                yield return new WaitForSeconds(0.3F);

                yield return StartCoroutine(_CheckCM100BootloaderMessage(succeed));
                if (succeed.data)
                {
                    yield break;
                }

                // 부트로더 정상적으로 진입했는지 체크하는 부분 후, 1.9Kbps로 바꿔서 부트로더 재진입
                PlatformPluginsManager.bluetooth.ChangeBaudrate(1900);
                PlatformPluginsManager.bluetooth.DiscardInBuffer(true);
                if (PlatformPluginsManager.bluetooth.WriteSafe(bootloader, true) == false)
                {
                    yield break;
                }

                yield return new WaitForSeconds(0.3F);

                // Back at the default rate, "*" is sent before the second reply check; if that
                // also fails the case ends with succeed unchanged.
                PlatformPluginsManager.bluetooth.ChangeBaudrate(SerialPortCTRL.DEFAULT_BAUDRATE);
                if (PlatformPluginsManager.bluetooth.WriteSafe("*", true) == false)
                {
                    yield break;
                }

                yield return new WaitForSeconds(0.2F);

                yield return StartCoroutine(_CheckCM100BootloaderMessage(succeed));
                if( succeed.data )
                {
                    yield break;
                }

                break;

            default:
                // CM530 및 기타 하드웨어
                PlatformPluginsManager.bluetooth.ChangeBaudrate(SerialPortCTRL.DEFAULT_BAUDRATE);

                // first allows one retry: when the "v" query yields no parsed reply, the link gets
                // an empty line, "exit" and forty "U" characters, and the query is repeated; a
                // second empty reply leaves the loop.
                bool first = true;
                while (true)
                {
                    PlatformPluginsManager.bluetooth.DiscardInBuffer(true);
                    if (PlatformPluginsManager.bluetooth.WriteSafe("v", true) == false)
                    {
                        yield break;
                    }

                    CoroutineStringArray parsed = new CoroutineStringArray();
                    yield return StartCoroutine(PlatformPluginsManager.bluetooth.ParseReceivedData(parsed));

                    if (parsed.data == null)
                    {
                        if (first)
                        {
                            first = false;
                            if (PlatformPluginsManager.bluetooth.WriteLineSafe(string.Empty, false) == false)
                            {
                                yield break;
                            }
                            if (PlatformPluginsManager.bluetooth.WriteLineSafe("exit", true) == false)
                            {
                                yield break;
                            }

                            for (int i = 0; i < 40; ++i)
                            {
                                if (PlatformPluginsManager.bluetooth.WriteSafe("U", false) == false)
                                {
                                    yield break;
                                }
                            }

                            yield return new WaitForSeconds(0.2F);
                            continue;
                        }
                        break;
                    }

                    int ix = 0;
                    int ixMax = parsed.data.Length;
                    while (ix < ixMax)
                    {
                        Debug.Log(parsed.data[ix]);
                        ++ix;
                    }

                    // Only the first parsed line is used: "NAME:1.5" gives name "NAME" and version
                    // "1.5", and without exactly one colon the version keeps its previous value.
                    string[] tokens = parsed.data[0].Split(':');
                    // check firm version data
                    if (tokens.Length == 2)
                    {
                        TaskCommanderBase._DownloadFirmwareVersion = tokens[1];
                    }

                    Debug.Log("Firmware V : " + _DownloadFirmwareVersion);

                    // Success needs the reported name to equal the expected one; any other reply
                    // ends the method after this single attempt without changing succeed.
                    if (TaskCommanderBase.DownloadControllerName == tokens[0])
                    {
                        newTypeDownloadProcess = false;
                        Debug.LogWarning("DownloadControllerName : " + TaskCommanderBase.DownloadControllerName);
                        if (TaskCommanderBase.DownloadControllerName == "CM-530")
                        {
                            float fv;
                            // Parsed with the invariant culture so "1.2" reads the same under any
                            // locale; 1.2 meets the 1.1982 threshold, 1.1 does not, and an
                            // unparsable version keeps the old process.
                            if (float.TryParse(TaskCommanderBase._DownloadFirmwareVersion, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fv))
                            {
                                if (fv >= 1.1982F)
                                {
                                    newTypeDownloadProcess = true;
                                }
                            }
                        }

                        succeed.data = true;
                        Debug.LogWarning("New Type Download Process : " + newTypeDownloadProcess);
                    }

                    yield break;
                }

                break;
        }
    }

    /// <summary>
    /// Reads everything buffered and keeps the text after the last newline; with no newline nothing
    /// is checked. The first non-empty piece between '[' and ']' characters, "X:1" for "[X:1]",
    /// goes to Tool.SplitColon, and if its first item names one of the two accepted controllers the
    /// version is set to "1" and succeed to true.
    /// </summary>
    IEnumerator _CheckCM100BootloaderMessage( CoroutineBool succeed ){
        CoroutineString received = new CoroutineString();
        yield return StartCoroutine(PlatformPluginsManager.bluetooth.ReadExistingStringAsync(received, PlatformPluginsManager.bluetooth.BufferCount));


        int ix = received.data.Length - 1;
        while (ix >= 0)
        {
            if (received.data[ix] == '\n')
            {
                // Steps past the newline, so a newline at the very end leaves an empty tail that
                // yields no pieces and fails the check.
                ++ix;
                break;
            }
            --ix;
        }
        if (ix >= 0)
        {
            received.data = received.data.Substring(ix, (received.data.Length - ix));
            string[] parsed = received.data.Split(new char[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
            if (parsed.Length > 0)
            {
                parsed = Tool.SplitColon(parsed[0]);
                if (parsed.Length > 0)
                {
                    Debug.LogWarning(parsed[0]);
                    if (parsed[0] == "CM100" || parsed[0] == "CM101")
                    {
                        _DownloadFirmwareVersion = "1";
                        succeed.data = true;
                        yield break;
                    }
                }
            }
        }
    }

    protected override IEnumerator EnterBootloader(CoroutineBool succeed)
    {
        Debug.Log("_downloadPlatform : " + DownloadControllerName);
        PlatformPluginsManager.bluetooth.DiscardInBuffer(true);

        // New-type path: one "O", a pause and an empty line, then a single read up to "-"; a
        // non-negative length counts as the prompt and is answered with "app", while a miss
        // returns with succeed unchanged.
        if (newTypeDownloadProcess)
        {

            if (PlatformPluginsManager.bluetooth.WriteSafe("O", true) == false)
            {
                yield break;
            }
            yield return new WaitForSeconds(0.25f);

            if (PlatformPluginsManager.bluetooth.WriteLineSafe(string.Empty, true) == false)
            {
                yield break;
            }

            CoroutineString retVal = new CoroutineString();
            CoroutineInt retLength = new CoroutineInt() { data = -1 };
            yield return StartCoroutine(PlatformPluginsManager.bluetooth.ReadToAsync(retVal, retLength, new string[] { "-" }));

            if (retLength.data >= 0)
            {
                if (PlatformPluginsManager.bluetooth.WriteLineSafe("app", true) == false)
                {
                    yield break;
                }
                yield return new WaitForSeconds(0.025f);

                succeed.data = true;
                yield break;
            }
            yield break;
        }

        else if (TaskCommanderBase.DownloadControllerName != "CM-100")
        {
            // For controllers other than FindController's first case: fifty '#' writes 10 ms
            // apart, then up to fifteen rounds of empty line and read up to "-", with about 50 ms
            // of waiting in each, before succeed is set to false.
            for (int i = 0; i < 50; ++i)
            {
                if (PlatformPluginsManager.bluetooth.WriteSafe("#", true) == false)
                {
                    yield break;
                }

                yield return new WaitForSeconds(0.01F);
            }

            for (int i = 0; i < 15; ++i)
            {
                yield return new WaitForSeconds(0.025F);

                if (PlatformPluginsManager.bluetooth.WriteLineSafe(string.Empty, true) == false)
                {
                    yield break;
                }
                yield return new WaitForSeconds(0.025F);

                CoroutineString retVal = new CoroutineString();
                CoroutineInt retLength = new CoroutineInt() { data = -1 };
                yield return StartCoroutine(PlatformPluginsManager.bluetooth.ReadToAsync(retVal, retLength, new string[] { "-" }));

                if (retLength.data >= 0)
                {
                    if (PlatformPluginsManager.bluetooth.WriteLineSafe("app", true) == false)
                    {
                        yield break;
                    }
                    yield return new WaitForSeconds(0.025f);

                    succeed.data = true;
                    yield break;
                }
            }
            succeed.data = false;
            yield break;
        }
        // For the controller handled by FindController's first case nothing is sent here; only the
        // input buffer is discarded before success is reported.
        succeed.data = true;
        yield break;
    }
    #endregion
}
