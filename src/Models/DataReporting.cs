/*
 * Collects usage counters during a session and sends them once through the framework Reporting
 * object. AddTracking records each UI event twice: as a numbered "b" property added at once, and
 * as an increment of one of 18 "p" counters kept in p_Property.
 * AddTrackingForEasyfixDiagnosticResult keeps, per fix type, the tasks reported as fixed.
 * SendReportData adds six "a" session properties, the counters and one count per fix type before
 * sending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using HP.SupportFramework.Common.Utilities;
using HP.SupportFramework.HPSFReporting;

namespace BrisaZa.Models
{
	internal class DataReporting
	{
		#region data
		
		public Reporting SessionReporting;
		private ApplicationData sessionReportingData;
		private DateTime sessionStartTime = System.DateTime.Now;
		private int bPropertyCount = -1;

		/// <summary>
		/// Room for the 18 counters plus the five fix-type counts that SendReportData indexes from
		/// 18 on.
		/// </summary>
		private const int numKeys = 23;
		private Dictionary<int, _Property> p_Property;
		private Dictionary<EasyFixType, Dictionary<string, string>> _onlyFixedResults;

		#endregion

		#region ctor 
		public DataReporting()
		{
			try
			{
				p_Property = new Dictionary<int, _Property>(numKeys);
				for (int i = 0; i < 18; i++)
				{
					p_Property[i] = new _Property
					{
						Index = i,
						Type = "p",
						Value = "0"
					};
				}
				_onlyFixedResults = new Dictionary<EasyFixType, Dictionary<string, string>>(5);
				_onlyFixedResults[EasyFixType.BITSDiagnostic] = new Dictionary<string, string>();
				_onlyFixedResults[EasyFixType.DeviceCenterDiagnostic] = new Dictionary<string, string>();
				_onlyFixedResults[EasyFixType.DeviceDiagnostic] = new Dictionary<string, string>();
				_onlyFixedResults[EasyFixType.MaintenanceDiagnostic] = new Dictionary<string, string>();
				_onlyFixedResults[EasyFixType.WindowsUpdateDiagnostic] = new Dictionary<string, string>();

				SessionReporting = new Reporting();
				sessionReportingData = new ApplicationData();
			}
			catch (Exception ex)
			{
				if (DebugLog.IsDebug) DebugLog.LogDebugMessage("Error instantiating reporting object: " + ex.Message, DebugLog.IndentType.None);
			}
		}
		#endregion

		private void Add_B_Property(int uiIndex)
		{
			_Property newProperty = new _Property();
			newProperty.Value = uiIndex.ToString();
			// The counter starts at -1, so the first b property gets index 0, the next 1, and so
			// on.
			newProperty.Index = Math.Max(Interlocked.Increment(ref bPropertyCount), bPropertyCount - 1);
			newProperty.Type = "b";

			if (sessionReportingData != null)
			{
				sessionReportingData.addProperty(newProperty);
			}
		}

		/// <summary>
		/// uiIndex must be 0 to 17; any other value has no counter and throws KeyNotFoundException
		/// after the b property was already added.
		/// </summary>
		public void AddTracking(int uiIndex)
		{
			Add_B_Property(uiIndex);
			_Property property = p_Property[uiIndex];
			property.Value = (int.Parse(property.Value) + 1).ToString();
			p_Property[uiIndex] = property;
		}

		public void AddTrackingForEasyfixDiagnosticResult(EasyFixType easyfixType, List<EasyFixDiagnosticResult> easyfixResults)
		{
			if (easyfixResults != null)
			{
				// Compares against the translated "fixed" text, so statuses must come from the
				// same UI language; keying by task description counts a task reported fixed twice
				// only once.
				List<EasyFixDiagnosticResult> filteredFixed = easyfixResults.FindAll(obj => obj.HPInternalStatus == CommonUtils.GetTranslationFor("OSC_Easy_Fix_Fixed"));

				// easyfixType must be one of the five types set up in the constructor.
				Dictionary<string, string> results = _onlyFixedResults[easyfixType];

				foreach(var result in filteredFixed)
				{
					results[result.HPInternalTaskDescription] = result.HPInternalStatus;
				}

				_onlyFixedResults[easyfixType] = results;
			}
		}

		/// <summary>
		/// Returns an error text instead of throwing: a message when objects are missing or
		/// reporting is disabled, the exception message on failure, or the framework's send error.
		/// </summary>
		public string SendReportData(string appName, string resultString = "0")
		{
			if (SessionReporting == null || sessionReportingData == null)
			{
				return ("SessionReporting not created or sessionReportingData is empty");
			}
			if (SessionReporting.getCIP() != 1)
			{
				return ("Reporting Data not enabled");
			}
			try
			{
				_Property appProperty = new _Property();
				appProperty.Value = appName;
				appProperty.Index = 0;
				appProperty.Type = "a";

				_Property versionProperty = new _Property();
				versionProperty.Value = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
				versionProperty.Index = 1;
				versionProperty.Type = "a";

				_Property runFrequency = new _Property();
				runFrequency.Value = "0";
				runFrequency.Index = 2;
				runFrequency.Type = "a";

				_Property quickLaunchpoints = new _Property();
				quickLaunchpoints.Value = CommandLineParser.LaunchPoint;
				quickLaunchpoints.Index = 3;
				quickLaunchpoints.Type = "a";

				var duration = DateTime.Now - sessionStartTime;

				string durationDate = String.Format("{0:00}.{1:00}.{2:00}.{3:00}", duration.Days, duration.Hours, duration.Minutes, duration.Seconds);
				_Property usageDuration = new _Property();
				usageDuration.Value = durationDate;
				usageDuration.Index = 4;
				usageDuration.Type = "a";

				_Property resultInfo = new _Property();
				resultInfo.Value = resultString;
				resultInfo.Index = 5;
				resultInfo.Type = "a";

				if (sessionReportingData != null)
				{
					sessionReportingData.addProperty(appProperty);
					sessionReportingData.addProperty(versionProperty);
					sessionReportingData.addProperty(runFrequency);
					sessionReportingData.addProperty(quickLaunchpoints);
					sessionReportingData.addProperty(usageDuration);
					sessionReportingData.addProperty(resultInfo);

					foreach (_Property p in p_Property.Values)
					{
						sessionReportingData.addProperty(p);
					}
					// Walks every enum value from BITSDiagnostic to WindowsUpdateDiagnostic; each
					// needs an entry in _onlyFixedResults, and its count lands at index 18 plus
					// its enum value.
					for(EasyFixType easyFixType = EasyFixType.BITSDiagnostic; easyFixType <= EasyFixType.WindowsUpdateDiagnostic; easyFixType++)
					{
						_Property fixedProperty = new _Property
						{
							Index = 18 + (int)easyFixType,
							Type = "p",
							Value = _onlyFixedResults[easyFixType].Count().ToString()
						};
						sessionReportingData.addProperty(fixedProperty);
					}

				}

				SessionReporting.sendReport(sessionReportingData, 0); 
			}
			catch (Exception ex)
			{
				return ex.Message;
			}
			return SessionReporting.getSendError();
		}
	}
}
