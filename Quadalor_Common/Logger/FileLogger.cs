/*
 * Sends log events to a file in the given folder through one Serilog logger that the constructor
 * builds. Every ILogger member passes its arguments unchanged to that inner logger, so a
 * FileLogger can go wherever a Serilog ILogger is expected and behaves the same. The minimum level
 * set at construction drops events below Debug, whichever overload made them. The inner logger is
 * the only state, and nothing here needs to be called in any order beyond constructing the object
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace Quadalor_Common.Logger
{
    /// <summary>
    /// 按天滚动写入日志文件的记录器；OutputTemplate 是日志文件名，{Date} 为 yyyyMMdd
    /// </summary>
    public class FileLogger : ILogger
    {
        /// <summary>
        /// Readonly, so every call for the life of this object goes to the same file sink.
        /// </summary>
        private readonly ILogger logger;

        /// <summary>
        /// Only its {Date} token is touched: the constructor removes it, leaving log-.txt, and
        /// Serilog's daily rolling then inserts the date before the extension, so each day gets its
        /// own file name.
        /// </summary>
        public string OutputTemplate { get; } = "log-{Date}.txt";

        /// <summary>
        /// Builds the whole logging pipeline at once, so the file sink is set up before the first
        /// call; Path.Combine throws on a null logFolder.
        /// </summary>
        public FileLogger(string logFolder)
        {
            // Debug is the lowest level kept, so Verbose events from any overload are dropped and
            // IsEnabled(Verbose) is false, while Debug through Fatal reach the file.
            logger = new LoggerConfiguration()
                .MinimumLevel.Debug()
                .WriteTo.File(Path.Combine(logFolder, OutputTemplate.Replace("{Date}", "")), rollingInterval: RollingInterval.Day)
                .CreateLogger();
        }

        /// <summary>
        /// The binding helpers return exactly what the inner logger returns, so template parsing
        /// and property capture follow its configuration.
        /// </summary>
        public bool BindMessageTemplate(string messageTemplate, object[] propertyValues, out MessageTemplate parsedTemplate, out IEnumerable<LogEventProperty> boundProperties) => logger.BindMessageTemplate(messageTemplate, propertyValues, out parsedTemplate, out boundProperties);
        /// <summary>
        /// Wraps one name and value as a LogEventProperty the way the inner logger would; the bool
        /// result comes straight from it.
        /// </summary>
        public bool BindProperty(string propertyName, object value, bool destructureObjects, out LogEventProperty property) => logger.BindProperty(propertyName, value, destructureObjects, out property);
        /// <summary>
        /// Each level group has the same ten forms: message only, one to three typed values, a
        /// params array, and those five again with an exception first.
        /// </summary>
        public void Debug(string messageTemplate) => logger.Debug(messageTemplate);
        /// <summary>
        /// Type arguments are repeated explicitly, so the call binds to the inner logger's matching
        /// generic overload and not to its params form.
        /// </summary>
        public void Debug<T>(string messageTemplate, T propertyValue) => logger.Debug<T>(messageTemplate, propertyValue);
        public void Debug<T0, T1>(string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Debug<T0, T1>(messageTemplate, propertyValue0, propertyValue1);
        public void Debug<T0, T1, T2>(string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Debug<T0, T1, T2>(messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        /// <summary>
        /// The propertyValues array itself is handed on, because the language does not wrap an
        /// object[] argument again for a params parameter.
        /// </summary>
        public void Debug(string messageTemplate, params object[] propertyValues) => logger.Debug(messageTemplate, propertyValues);
        /// <summary>
        /// The exception is passed along with the event as given and does not change the message
        /// template.
        /// </summary>
        public void Debug(Exception exception, string messageTemplate) => logger.Debug(exception, messageTemplate);
        /// <summary>
        /// One typed value beside an exception; the template's first named hole takes that value.
        /// </summary>
        public void Debug<T>(Exception exception, string messageTemplate, T propertyValue) => logger.Debug<T>(exception, messageTemplate, propertyValue);
        public void Debug<T0, T1>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Debug<T0, T1>(exception, messageTemplate, propertyValue0, propertyValue1);
        public void Debug<T0, T1, T2>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Debug<T0, T1, T2>(exception, messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Debug(Exception exception, string messageTemplate, params object[] propertyValues) => logger.Debug(exception, messageTemplate, propertyValues);
        /// <summary>
        /// Error forwards exactly like Debug, and only the level on the written event differs.
        /// </summary>
        public void Error(string messageTemplate) => logger.Error(messageTemplate);
        public void Error<T>(string messageTemplate, T propertyValue) => logger.Error<T>(messageTemplate, propertyValue);
        public void Error<T0, T1>(string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Error<T0, T1>(messageTemplate, propertyValue0, propertyValue1);
        public void Error<T0, T1, T2>(string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Error<T0, T1, T2>(messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Error(string messageTemplate, params object[] propertyValues) => logger.Error(messageTemplate, propertyValues);
        /// <summary>
        /// With Serilog's default file line format the exception text is written after the rendered
        /// message.
        /// </summary>
        public void Error(Exception exception, string messageTemplate) => logger.Error(exception, messageTemplate);
        public void Error<T>(Exception exception, string messageTemplate, T propertyValue) => logger.Error<T>(exception, messageTemplate, propertyValue);
        public void Error<T0, T1>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Error<T0, T1>(exception, messageTemplate, propertyValue0, propertyValue1);
        public void Error<T0, T1, T2>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Error<T0, T1, T2>(exception, messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Error(Exception exception, string messageTemplate, params object[] propertyValues) => logger.Error(exception, messageTemplate, propertyValues);
        /// <summary>
        /// Fatal is only a level here: the event is written like any other and the method returns
        /// normally.
        /// </summary>
        public void Fatal(string messageTemplate) => logger.Fatal(messageTemplate);
        public void Fatal<T>(string messageTemplate, T propertyValue) => logger.Fatal<T>(messageTemplate, propertyValue);
        public void Fatal<T0, T1>(string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Fatal<T0, T1>(messageTemplate, propertyValue0, propertyValue1);
        public void Fatal<T0, T1, T2>(string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Fatal<T0, T1, T2>(messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Fatal(string messageTemplate, params object[] propertyValues) => logger.Fatal(messageTemplate, propertyValues);
        public void Fatal(Exception exception, string messageTemplate) => logger.Fatal(exception, messageTemplate);
        public void Fatal<T>(Exception exception, string messageTemplate, T propertyValue) => logger.Fatal<T>(exception, messageTemplate, propertyValue);
        public void Fatal<T0, T1>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Fatal<T0, T1>(exception, messageTemplate, propertyValue0, propertyValue1);
        public void Fatal<T0, T1, T2>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Fatal<T0, T1, T2>(exception, messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Fatal(Exception exception, string messageTemplate, params object[] propertyValues) => logger.Fatal(exception, messageTemplate, propertyValues);
        /// <summary>
        /// The ForContext overloads return the inner logger's child logger and not a FileLogger;
        /// that child writes to the same file with the same Debug minimum and adds its enrichment
        /// or properties to each event.
        /// </summary>
        public ILogger ForContext(ILogEventEnricher enricher) => logger.ForContext(enricher);
        public ILogger ForContext(IEnumerable<ILogEventEnricher> enrichers) => logger.ForContext(enrichers);
        /// <summary>
        /// destructureObjects is passed as given: true captures the value's structure, false
        /// captures it as a scalar or its ToString text.
        /// </summary>
        public ILogger ForContext(string propertyName, object value, bool destructureObjects) => logger.ForContext(propertyName, value, destructureObjects);
        /// <summary>
        /// Adds a SourceContext property holding the type's full name, the same as
        /// ForContext(typeof(TSource)).
        /// </summary>
        public ILogger ForContext<TSource>() => logger.ForContext<TSource>();
        /// <summary>
        /// The same SourceContext as the generic form, for when the type is known only at run time.
        /// </summary>
        public ILogger ForContext(Type source) => logger.ForContext(source);
        /// <summary>
        /// Information forwards in the same ten forms as Debug.
        /// </summary>
        public void Information(string messageTemplate) => logger.Information(messageTemplate);
        public void Information<T>(string messageTemplate, T propertyValue) => logger.Information<T>(messageTemplate, propertyValue);
        public void Information<T0, T1>(string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Information<T0, T1>(messageTemplate, propertyValue0, propertyValue1);
        public void Information<T0, T1, T2>(string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Information<T0, T1, T2>(messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Information(string messageTemplate, params object[] propertyValues) => logger.Information(messageTemplate, propertyValues);
        public void Information(Exception exception, string messageTemplate) => logger.Information(exception, messageTemplate);
        public void Information<T>(Exception exception, string messageTemplate, T propertyValue) => logger.Information<T>(exception, messageTemplate, propertyValue);
        public void Information<T0, T1>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Information<T0, T1>(exception, messageTemplate, propertyValue0, propertyValue1);
        public void Information<T0, T1, T2>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Information<T0, T1, T2>(exception, messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Information(Exception exception, string messageTemplate, params object[] propertyValues) => logger.Information(exception, messageTemplate, propertyValues);
        /// <summary>
        /// Answers from the inner logger, so with the Debug minimum it is false only for Verbose;
        /// callers can use it to skip building costly arguments.
        /// </summary>
        public bool IsEnabled(LogEventLevel level) => logger.IsEnabled(level);
        /// <summary>
        /// These calls compile and run, but each event they make is below the Debug minimum and
        /// never reaches the file.
        /// </summary>
        public void Verbose(string messageTemplate) => logger.Verbose(messageTemplate);
        public void Verbose<T>(string messageTemplate, T propertyValue) => logger.Verbose<T>(messageTemplate, propertyValue);
        public void Verbose<T0, T1>(string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Verbose<T0, T1>(messageTemplate, propertyValue0, propertyValue1);
        public void Verbose<T0, T1, T2>(string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Verbose<T0, T1, T2>(messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Verbose(string messageTemplate, params object[] propertyValues) => logger.Verbose(messageTemplate, propertyValues);
        public void Verbose(Exception exception, string messageTemplate) => logger.Verbose(exception, messageTemplate);
        public void Verbose<T>(Exception exception, string messageTemplate, T propertyValue) => logger.Verbose<T>(exception, messageTemplate, propertyValue);
        public void Verbose<T0, T1>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Verbose<T0, T1>(exception, messageTemplate, propertyValue0, propertyValue1);
        public void Verbose<T0, T1, T2>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Verbose<T0, T1, T2>(exception, messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Verbose(Exception exception, string messageTemplate, params object[] propertyValues) => logger.Verbose(exception, messageTemplate, propertyValues);
        /// <summary>
        /// Warning forwards in the same ten forms.
        /// </summary>
        public void Warning(string messageTemplate) => logger.Warning(messageTemplate);
        public void Warning<T>(string messageTemplate, T propertyValue) => logger.Warning<T>(messageTemplate, propertyValue);
        public void Warning<T0, T1>(string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Warning<T0, T1>(messageTemplate, propertyValue0, propertyValue1);
        public void Warning<T0, T1, T2>(string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Warning<T0, T1, T2>(messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Warning(string messageTemplate, params object[] propertyValues) => logger.Warning(messageTemplate, propertyValues);
        public void Warning(Exception exception, string messageTemplate) => logger.Warning(exception, messageTemplate);
        public void Warning<T>(Exception exception, string messageTemplate, T propertyValue) => logger.Warning<T>(exception, messageTemplate, propertyValue);
        public void Warning<T0, T1>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Warning<T0, T1>(exception, messageTemplate, propertyValue0, propertyValue1);
        public void Warning<T0, T1, T2>(Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Warning<T0, T1, T2>(exception, messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        public void Warning(Exception exception, string messageTemplate, params object[] propertyValues) => logger.Warning(exception, messageTemplate, propertyValues);
        /// <summary>
        /// Writes an event built elsewhere through the same inner pipeline, keeping the event's own
        /// timestamp, level and properties.
        /// </summary>
        public void Write(LogEvent logEvent) => logger.Write(logEvent);
        /// <summary>
        /// The Write overloads take the level per call instead of by method name, and a Verbose
        /// level is filtered out as above.
        /// </summary>
        public void Write(LogEventLevel level, string messageTemplate) => logger.Write(level, messageTemplate);
        public void Write<T>(LogEventLevel level, string messageTemplate, T propertyValue) => logger.Write<T>(level, messageTemplate, propertyValue);
        public void Write<T0, T1>(LogEventLevel level, string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Write<T0, T1>(level, messageTemplate, propertyValue0, propertyValue1);
        public void Write<T0, T1, T2>(LogEventLevel level, string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Write<T0, T1, T2>(level, messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        /// <summary>
        /// Same params pass-through as in the level methods.
        /// </summary>
        public void Write(LogEventLevel level, string messageTemplate, params object[] propertyValues) => logger.Write(level, messageTemplate, propertyValues);
        /// <summary>
        /// The exception forms of Write mirror those of each level method, with the level first.
        /// </summary>
        public void Write(LogEventLevel level, Exception exception, string messageTemplate) => logger.Write(level, exception, messageTemplate);
        public void Write<T>(LogEventLevel level, Exception exception, string messageTemplate, T propertyValue) => logger.Write<T>(level, exception, messageTemplate, propertyValue);
        public void Write<T0, T1>(LogEventLevel level, Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1) => logger.Write<T0, T1>(level, exception, messageTemplate, propertyValue0, propertyValue1);
        public void Write<T0, T1, T2>(LogEventLevel level, Exception exception, string messageTemplate, T0 propertyValue0, T1 propertyValue1, T2 propertyValue2) => logger.Write<T0, T1, T2>(level, exception, messageTemplate, propertyValue0, propertyValue1, propertyValue2);
        /// <summary>
        /// The last form: level, exception, template and values array, all passed through in the
        /// same order.
        /// </summary>
        public void Write(LogEventLevel level, Exception exception, string messageTemplate, params object[] propertyValues) => logger.Write(level, exception, messageTemplate, propertyValues);
    }
}
