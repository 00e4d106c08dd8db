/*
 * Sends log messages to App Center Analytics as custom events tagged with the user, environment,
 * device and time zone. The constructor reads once whether analytics is enabled and seeds one
 * shared property dictionary. Debug, Warning and Error do nothing when analytics was disabled at
 * construction; otherwise they pass to LogEvent. LogEvent overwrites the per-event keys and calls
 * Analytics.TrackEvent with the log level as the event name. Any failure while gathering values or
 * sending is swallowed.
 */
using NorviZo.BusinessLogicLayer.Utilities;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace NorviZo.Business_Logic_Layer.Utilities
{
    public class Logger : ILogger
    {
        private readonly bool _isEnabled;
        /// <summary>
        /// One dictionary is reused by every event. All keys are seeded in the constructor, so
        /// LogEvent only overwrites values. It resets Exception each time, so an error's text never
        /// carries into a later Debug or Warning event.
        /// </summary>
        private readonly IDictionary<string, string> _props;
        private const string User = "user";
        private const string Message = "message";
        private const string Environment = "environment";
        private const string Os = "os";
        private const string OsVersion = "OsVersion";
        private const string DeviceType = "deviceType";
        private const string Model = "model";
        private const string TimeZone = "timeZone";
        private const string Exception = "exception";

        public Logger(IConfigurationSettings  configuration)
        {
            // Blocks on the async check once; the flag stays fixed for this instance's lifetime,
            // so a later change to the analytics setting is not seen here.
            _isEnabled = Analytics.IsEnabledAsync().GetAwaiter().GetResult();

            var identityManager = IdentityManager.Shared;
            var environment = configuration.Environment;
            
            // User id and environment are captured here once and sent unchanged with every event.
            _props = new Dictionary<string, string>
            {
                { User, identityManager.UserId },
                { Environment, environment },
                { Message, string.Empty },
                { Os, string.Empty },
                { OsVersion, string.Empty },
                { DeviceType, string.Empty },
                { Model, string.Empty },
                { TimeZone, string.Empty },
                { Exception, string.Empty },
            };
        }

        public void Debug(string message)
        {
            if (_isEnabled)
            {
                LogEvent(LogLevel.Debug, message);
            }
        }

        public void Warning(string message)
        {
            if (_isEnabled)
            {
                LogEvent(LogLevel.Warn, message);
            }
        }

        public void Error(string message, Exception exception)
        {
            if (_isEnabled)
            {
                LogEvent(LogLevel.Error, message, exception);
            }
        }

        private void LogEvent(LogLevel logLevel, string message,  Exception exception = null)
        {
            try
            {
                _props[Message] = message ?? string.Empty;
                _props[Os] = DeviceInfo.Platform.ToString();
                _props[OsVersion] = DeviceInfo.VersionString;
                _props[DeviceType] = DeviceInfo.Idiom.ToString();
                _props[Model] = DeviceInfo.Model;
                _props[TimeZone] = TimeZoneInfo.Local.StandardName;
                // Exception.ToString includes the type, message and stack trace; with no exception
                // the value is an empty string.
                _props[Exception] = exception?.ToString() ?? string.Empty;

                // The event name is the enum member's name, so LogLevel.Warn is tracked as "Warn".
                Analytics.TrackEvent(logLevel.ToString(), _props);
            }
            catch (Exception)
            {
                //we don't want to throw an error in the logging
            }
        }
    }
}
