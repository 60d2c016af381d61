/*
 * Keeps a set of result strings for each EasyFixType and stores it as a binary value named
 * FixedResultsLog under an HKLM key. The constructor loads that value. When the value is absent it
 * creates an empty log and writes it back. When the value cannot be read it uses an empty log held
 * only in memory. AddResult and RemoveResult change only the in-memory sets, so SaveResults must
 * run for changes to reach the registry. Every method catches its own exceptions and logs them
 * only when DebugLog.IsDebug is set.
 */
using System;
using System.Collections.Generic;
using System.IO;

using HP.OCF.StateData;

using BrisaZa.Models;

using Microsoft.Win32;

using HP.SupportFramework.Common.Utilities;

namespace BrisaZa.Models
{
    public class FixedResultLog
    {
        /// <summary>
        /// SaveResults writes this first and the loader checks it first; a value starting with any
        /// other string is rejected and replaced by an empty log.
        /// </summary>
        private const string LogFormatMarker = "FixedResultsLog.v1";

        /// <summary>
        /// Stays null if the registry read itself throws; later calls then only log, and Find
        /// returns false.
        /// </summary>
        Dictionary<EasyFixType, HashSet<string>> _fixedResults;

        /// <summary>
        /// Replaces the log with five empty sets, so AddResult and Find find a set for each of
        /// those five types.
        /// </summary>
        private void CreateLogObject()
        {
            try
            {
                //HashSet<string> -> Unorder, unduplicated collection
                _fixedResults = new Dictionary<EasyFixType, HashSet<string>>(5);
                _fixedResults[EasyFixType.BITSDiagnostic] = new HashSet<string>();
                _fixedResults[EasyFixType.DeviceCenterDiagnostic] = new HashSet<string>();
                _fixedResults[EasyFixType.DeviceDiagnostic] = new HashSet<string>();
                _fixedResults[EasyFixType.MaintenanceDiagnostic] = new HashSet<string>();
                _fixedResults[EasyFixType.WindowsUpdateDiagnostic] = new HashSet<string>();
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in CreateLogObject(): " + e.Message, DebugLog.IndentType.None);
                }
            }
        }
        /// <summary>
        /// Reads the layout SaveResults writes: the marker, an Int32 type count, then for each type
        /// an Int32 enum value, an Int32 result count and that many length-prefixed strings. For
        /// example, a log where BITSDiagnostic holds one string and the other four types are empty
        /// reads as the marker, 5, then five key/count groups, with one string after the
        /// BITSDiagnostic count.
        /// </summary>
        private void GetObjectFromRegKey(Object fixedResultsLog)
        {
            try
            {
                byte[] source;
                // A registry value of any other type gives null here, which makes the MemoryStream
                // constructor throw and leads to the fallback below.
                source = fixedResultsLog as byte[];
                using (MemoryStream memStream = new MemoryStream(source))
                using (BinaryReader reader = new BinaryReader(memStream))
                {
                    if (reader.ReadString() != LogFormatMarker)
                    {
                        throw new InvalidDataException("Unknown fixed results log format.");
                    }
                    Dictionary<EasyFixType, HashSet<string>> fixedResults = new Dictionary<EasyFixType, HashSet<string>>(5);
                    int typeCount = reader.ReadInt32();
                    for (int i = 0; i < typeCount; i++)
                    {
                        EasyFixType easyFixType = (EasyFixType)reader.ReadInt32();
                        HashSet<string> results = new HashSet<string>();
                        int resultCount = reader.ReadInt32();
                        for (int j = 0; j < resultCount; j++)
                        {
                            results.Add(reader.ReadString());
                        }
                        // Only the types stored in the value get a set; for a type absent from it,
                        // AddResult throws KeyNotFoundException inside its own catch.
                        fixedResults[easyFixType] = results;
                    }
                    // The field is replaced only after the whole value has been read, so a
                    // truncated value never leaves a half-filled dictionary in use.
                    _fixedResults = fixedResults;
                }
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in GetObjectFromRegKey(): " + e.Message, DebugLog.IndentType.None);
                }
                // This empty replacement is not saved, so the unreadable value stays in the
                // registry until SaveResults next runs.
                CreateLogObject();
            }
        }
        /// <summary>
        /// With a default of null, Registry.GetValue returns null both when the key is missing and
        /// when the value is missing, so either case takes the first-time path.
        /// </summary>
        private void GetFixedResultsLog()
        {
            try
            {
                //retrieve object from registry
                object fixedResultsLog = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\" + HPSACommon.Set64BitPath() + CommonUtils.GetHPPath() + "\\HPActiveSupport\\Resources\\BrisaZa"
                                                                    , "FixedResultsLog"
                                                                    , null);
                if (fixedResultsLog == null) //It's the first time to create this object
                {
                    CreateLogObject();
                    // Saving at once means the next load finds a value, but only if the key
                    // already exists, because SaveResults opens the key without creating it.
                    SaveResults();
                }
                else
                {
                    GetObjectFromRegKey(fixedResultsLog);//deserialize the object
                }
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in GetFixedResultsLog(): " + e.Message, DebugLog.IndentType.None);
                }
            }
        }
        public FixedResultLog()
        {
            GetFixedResultsLog();
        }
        /// <summary>
        /// HashSet.Add ignores a string that is already present, so adding the same result twice
        /// keeps a single entry.
        /// </summary>
        public void AddResult(EasyFixType easyFixType, string result)
        {
            try
            {
                _fixedResults[easyFixType].Add(result);
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in AddResult(): " + e.Message, DebugLog.IndentType.None);
                }
            }
        }
        /// <summary>
        /// Removing a string that is not in the set does nothing and raises no error.
        /// </summary>
        public void RemoveResult(EasyFixType easyFixType, string result)
        {
            try
            {
                _fixedResults[easyFixType].Remove(result);
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in RemoveResult(): " + e.Message, DebugLog.IndentType.None);
                }
            }
        }
        /// <summary>
        /// Returns false both when the string is absent and when the lookup throws, so callers
        /// cannot tell the two cases apart.
        /// </summary>
        public bool Find(EasyFixType easyFixType, string result)
        {
            bool b = false;
            try
            {
                b = _fixedResults[easyFixType].Contains(result);
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in Find(): " + e.Message, DebugLog.IndentType.None);
                }
            }
            return b;
        }
        public void SaveResults()
        {
            try
            {
                //convert object to array of bytes
                System.IO.MemoryStream ms = new System.IO.MemoryStream();
                using (BinaryWriter writer = new BinaryWriter(ms))
                {
                    writer.Write(LogFormatMarker);
                    writer.Write(_fixedResults.Count);
                    foreach (KeyValuePair<EasyFixType, HashSet<string>> entry in _fixedResults)
                    {
                        writer.Write((int)entry.Key);
                        writer.Write(entry.Value.Count);
                        foreach (string result in entry.Value)
                        {
                            // A null entry is written as an empty string because
                            // BinaryWriter.Write(string) rejects null, so it reads back as "".
                            writer.Write(result ?? string.Empty);
                        }
                    }
                }

                //save in registry
                string hPActiveSupportKeyPath = @"SOFTWARE\" + HPSACommon.Set64BitPath() + CommonUtils.GetHPPath() + "\\HPActiveSupport\\Resources\\BrisaZa";
                // This path must match the one GetFixedResultsLog reads under HKEY_LOCAL_MACHINE,
                // which is built from the same pieces. Passing true asks for write access, and
                // OpenSubKey returns null when the key is missing.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(hPActiveSupportKeyPath, true))
                {
                    // The writer's using block has already closed ms, but MemoryStream.ToArray
                    // still returns the bytes of a closed stream.
                    key.SetValue("FixedResultsLog", ms.ToArray(), RegistryValueKind.Binary);
                }
            }
            catch (Exception e)
            {
                if (DebugLog.IsDebug)
                {
                    DebugLog.LogDebugMessage("Exception in SaveResults(): " + e.Message, DebugLog.IndentType.None);
                }
            }
        }
    }
}
