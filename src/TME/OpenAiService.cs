using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;
using OpenAI;
using OpenAI.Chat;
using JaldeNia.Database;
using JaldeNia.Strings;

namespace TME;

/// <summary>
/// Содержит реализацию сервиса для взаимодействия с сервером OpenAI.
/// </summary>
public class OpenAiService : IDisposable
{
    /// <summary>
    /// Инициализирует новый экземпляр класса <see cref="OpenAiService"/>.
    /// </summary>
    /// <param name="apiKey">Ключ API.</param>
    /// <param name="modelName">Модель языка.</param>
    /// <param name="promptTemplate">Шаблон запроса.</param>
    /// <remarks>
    /// При наличии каких-либо ошибок в переданных параметрах
    /// сгенерированы будут исключения.
    /// </remarks>
    public OpenAiService(string apiKey, string modelName, string promptTemplate)
    {
        if (string.IsNullOrEmpty(apiKey))
            throw new ArgumentNullException(nameof(apiKey));
        if (string.IsNullOrEmpty(modelName))
            throw new ArgumentNullException(nameof(modelName));
        if (string.IsNullOrEmpty(promptTemplate))
            throw new ArgumentNullException(nameof(promptTemplate));

        if (!OpenAiHelpers.IsValidPrompt(promptTemplate, false))
            throw new ArgumentException("The OpenAI prompt template does not contain predefined variables.",
                nameof(promptTemplate));

        ApiKey = apiKey;
        ModelName = modelName;
        PromptTemplate = promptTemplate;
    }

    /// <summary>
    /// Возвращает шаблон, указанный пользователем.
    /// </summary>
    public string PromptTemplate { get; }

    /// <summary>
    /// Возвращает модель языка, указанную пользователем.
    /// </summary>
    public string ModelName { get; }

    /// <summary>
    /// Возвращает ключ API, указанный пользователем.
    /// </summary>
    public string ApiKey { get; }

    /// <summary>
    /// Возвращает или задает путь к файлу с кэшем и списком исключений.
    /// </summary>
    public string DatabasePath { get; set; }

    /// <summary>
    /// Возвращает или задает, будет ли задействован кэш.
    /// </summary>
    public bool UseCache { get; set; }

    /// <summary>
    /// Возвращает или задает, будет ли задействован список исключений.
    /// </summary>
    public bool UseIgnoreList { get; set; }

    /// <summary>
    /// Возвращает или задает, будет ли включен системный режим работы с сохранением запросов и ответов.
    /// </summary>
    public bool DebuggingMode { get; set; }


    /// <summary>
    /// Возвращает последовательность всех найденных вариантов словоформ по указанному слову.
    /// </summary>
    /// <param name="langName">Язык из списка закрытых языков.</param>
    /// <param name="langCode">ISO 3166-1 код языка.</param>
    /// <param name="term">Слово, для которого необходимо получить словоформы.</param>
    /// <param name="cancellationToken"><see cref="CancellationToken"/> процесса.</param>
    /// <param name="noLowercasing">Будут ли найденные варианты приводиться к нижнему регистру.</param>
    /// <remarks>
    /// В случае, если законцовки найти не удалось, возвращается пустой список.
    /// Необходимо отслеживать исключения в вызывающего кода в любом случае.
    /// Генерируются исключения:
    /// 1. OpenAiInIgnoreListException - в случае, если задана работа с игнорируемыми словами и
    ///    слово попадает в список игнорируемых.
    /// </remarks>
    public List<string> GetInflections(string term, string langName, string langCode,
        CancellationToken cancellationToken, bool noLowercasing = false)
    {
        if (string.IsNullOrEmpty(langName) || string.IsNullOrEmpty(langCode))
            throw new InvalidOperationException("Language is not specified.");

        if (term == null)
            throw new ArgumentNullException(nameof(term));

        // Trimming happens before the empty check, so a term made only of whitespace returns an
        // empty list without touching the cache or the model.
        term = term.Trim();

        // Проверка входной строки.
        if (term == string.Empty)
            return new List<string>();

        // Перевод слова в нижний регистр.
        if (!noLowercasing) term = term.ToLowerInvariant();

        // Проверка того, не является ли слово исключительным.
        if (IsIgnoreListEnabled() && IsIgnoredTerm(term, langCode))
            throw new OpenAiInIgnoreListException();

        // Попытка получения словоформ из кэша.
        if (IsCacheEnabled())
        {
            // The cache is consulted only after the ignore-list check, so a term present in both
            // is reported as ignored rather than answered from the cache.
            List<string> cachedAns = GetCachedTermForms(term, langCode);
            if (cachedAns is { Count: > 0 })
                return cachedAns;
        }

        List<string> wordForms;

        try
        {
            // The reply text is split on semicolons with surrounding whitespace trimmed, so an
            // answer with no semicolon yields a single-element list holding the whole reply.
            wordForms = QueryInflections(term, langName, cancellationToken);
        }
        catch (OpenAiInIgnoreListException)
        {
            // A term the query rejects is queued for the exclusion list before the exception is
            // rethrown, so the next call for the same term and language code fails at the
            // ignore-list check without another request.
            WriteToIgnoreList(term, langCode);
            throw;
        }

        // Only non-empty results are cached, because a cached empty list could never be returned:
        // the cache lookup above accepts only lists with at least one element.
        if (wordForms.Count > 0 && IsCacheEnabled())
        {
            WriteToCache(term, langCode, wordForms);
        }

        return wordForms;
    }

    /// <summary>
    /// Получает термы из кэша. Если слово не содержится — возвращает null.
    /// </summary>
    /// <param name="langName">Язык из списка закрытых языков.</param>
    /// <param name="langCode">ISO 3166-1 код языка.</param>
    /// <param name="term">Слово, для которого необходимо получить словоформы.</param>
    /// <param name="noLowercasing">Будут ли найденные варианты приводиться к нижнему регистру.</param>
    /// <remarks>
    /// В случае, если кэш выключен, всегда будет возвращаться результат "null".
    /// Генерируются исключения:
    /// 1. OpenAiInIgnoreListException - в случае, если задана работа с игнорируемыми словами и
    ///    слово попадает в список игнорируемых.
    /// </remarks>
    public List<string> GetInflectionsFromCache(string term, string langName, string langCode,
        bool noLowercasing = false)
    {
        if (string.IsNullOrEmpty(langName) || string.IsNullOrEmpty(langCode))
            throw new InvalidOperationException("Language is not specified.");

        if (term == null)
            throw new ArgumentNullException(nameof(term));

        term = term.Trim();

        // Проверка входной строки.
        if (term == string.Empty)
            return null;

        // Проверка задействования кэша.
        if (!IsCacheEnabled())
            return null;

        // Перевод слова в нижний регистр.
        if (!noLowercasing) term = term.ToLowerInvariant();

        // Проверка того, не является ли слово исключительным.
        if (IsIgnoreListEnabled() && IsIgnoredTerm(term, langCode))
            return null;

        // Попытка получения словоформ из кэша.
        List<string> cachedAns = GetCachedTermForms(term, langCode);
        // Unlike GetInflections, an empty cached list is returned here as is; null means the term
        // is absent, the cache is disabled, or the term is ignored.
        if (cachedAns != null)
            return cachedAns;

        return null;
    }

    /// <summary>
    /// Сбрасывает кэш и список исключений в файл базы данных.
    /// </summary>
    /// <remarks>
    /// Метод может не вызываться для задействования любых кэшей.
    /// Метод аналогичен IDisposable.Dispose - целью является сброс данных кэша
    /// и файла базы данных, так что этот метод можно вызывать несколько раз.
    /// </remarks>
    public void FlushCachesToDatabase()
    {
        // The method returns early only when both pending collections are null or empty; if either
        // holds entries, a connection is opened.
        if (_unflushedTermFormCache == null || _unflushedTermFormCache.Count == 0)
            if (_unflushedExceptionCache == null || _unflushedExceptionCache.Count == 0)
                return;

        using (SqliteConnection conn =
               new($"Data Source={SqliteDatabaseHelpers.GetDatabaseFilePath(DatabasePath)};"))
        {
            try
            {
                conn.Open();
                if (conn.State == ConnectionState.Open)
                {
                    using (var tran = conn.BeginTransaction())
                    {
                        try
                        {
                            // Сохранение кэша с терм-формами.
                            if (_unflushedTermFormCache != null && _unflushedTermFormCache.Count > 0)
                            {
                                // Необходимо пересоздать таблицу, т.к. она могла появиться прямо сейчас.
                                RecreateCacheTable(conn);

                                // Подготовка команды.
                                foreach (KeyValuePair<(string Term, string Language), CacheInfo> curTermFormPair in _unflushedTermFormCache)
                                {
                                    // Rows are appended with INSERT and no uniqueness constraint,
                                    // so flushing a term already stored adds a second row; lookups
                                    // read only the first matching row.
                                    using (SqliteCommand cmd = conn.CreateCommand())
                                    {
                                        cmd.CommandText =
                                            "INSERT INTO InflectionCache (Term, TermForms, SaveDateTime, Language) " +
                                            "VALUES (@term, @forms, DATETIME('now'), @lang);";
                                        cmd.Parameters.Add(new SqliteParameter("@term", curTermFormPair.Key.Term));
                                        cmd.Parameters.Add(new SqliteParameter("@forms",
                                            curTermFormPair.Value.TermForms));
                                        cmd.Parameters.Add(new SqliteParameter("@lang", curTermFormPair.Value.Language));
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                            }

                            // Сохранение кэша с исключениями.
                            if (_unflushedExceptionCache != null && _unflushedExceptionCache.Count > 0)
                            {
                                // Необходимо пересоздать таблицу, т.к. она могла появиться прямо сейчас.
                                RecreateIgnoreListTable(conn);

                                // Подготовка команды.
                                foreach ((string Term, string Language) curException in _unflushedExceptionCache)
                                {
                                    using (SqliteCommand cmd = conn.CreateCommand())
                                    {
                                        cmd.CommandText =
                                            "INSERT INTO Exceptions (Term, Language, SaveDateTime) " +
                                            "VALUES (@term, @lang, DATETIME('now'));";
                                        cmd.Parameters.Add(new SqliteParameter("@term", curException.Term));
                                        cmd.Parameters.Add(new SqliteParameter("@lang", curException.Language));
                                        cmd.ExecuteNonQuery();
                                    }
                                }
                            }

                            // The pending collections are cleared only after a successful commit;
                            // on rollback or any SqliteException they are kept, and a later call
                            // retries the same entries.
                            tran.Commit();

                            // Т.к. данные были сброшены, то они отсутствуют
                            // в кэше и необходимо их им обнулить.
                            _unflushedTermFormCache = null;
                            _unflushedExceptionCache = null;
                        }
                        catch (SqliteException) // Закрытие транзакции сбросом изменений при неудачном изменении таблицы.
                        {
                            tran.Rollback();
                        }
                    }
                }
            }
            catch (SqliteException) // Сброс кэша не будет осуществлён при любом исключении
            {
                // Остановка сброса кэша.
            }
        }
    }

    /// <summary>
    /// Получает список терм-форм по переданному терму.
    /// </summary>
    /// <param name="term">Нормальная форма слова.</param>
    /// <param name="langName">Язык из списка закрытых языков.</param>
    /// <returns>
    /// <see cref="List{String}"/> - словоформы, если таковые оказались найдены, в обратном случае - null.
    /// Каждый элемент списка является словоформой.
    /// </returns>
    /// <remarks>
    /// В случае, если законцовки найти не удалось, возвращается null.
    /// Необходимо отслеживать исключения в вызывающего кода в любом случае.
    /// </remarks>
    private List<string> QueryInflections(string term, string langName, CancellationToken cancellationToken)
    {
        if (_openAiClient == null)
            _openAiClient = new OpenAIClient(new OpenAIAuthentication(ApiKey), new OpenAIClientSettings(AppProperties.Instance.OpenAiServiceAddress));

        string prompt = OpenAiHelpers.GetPrompt(PromptTemplate, langName, term);

        List<Message> messages = new()
        {
            new Message(Role.User, prompt)
        };

        // Temperature 1 is passed explicitly, so repeated queries for one term can return
        // different form lists.
        var chatRequest = new ChatRequest(messages, ModelName, temperature: 1);
        var result = _openAiClient.ChatEndpoint.GetCompletionAsync(chatRequest, cancellationToken).GetAwaiter()
            .GetResult();
        // A null result is returned as null, not as an empty list, and GetInflections would then
        // fail on the Count check.
        if (result == null) return null;

        Message inflections = result.FirstChoice.Message;
        string inflectionsString = inflections;
        // Empty strings can appear in the list, for example after a trailing semicolon.
        return _splitRegex.Split(inflectionsString).ToList();
    }

    /// <summary>
    /// Получает информацию, необходимо ли использовать кэш.
    /// </summary>
    /// <returns>True, если необходимо использовать кэш, в обратном случае - false.</returns>
    private bool IsCacheEnabled() =>
        UseCache && !string.IsNullOrEmpty(DatabasePath);

    /// <summary>
    /// Получает информацию, необходимо ли использовать список исключений.
    /// </summary>
    /// <returns>True, если необходимо использовать список исключений, в обратном случае - false.</returns>
    private bool IsIgnoreListEnabled() =>
        UseIgnoreList && !string.IsNullOrEmpty(DatabasePath);

    /// <summary>
    /// Запись слова в кэш.
    /// </summary>
    /// <param name="term">Слово.</param>
    /// <param name="langCode">ISO 3166-1 код языка.</param>
    /// <param name="termForms">Словоформы, которые нужно сохранить.</param>
    private void WriteToCache(string term, string langCode, List<string> termForms)
    {
        if (!IsCacheEnabled())
            return;

        if (string.IsNullOrWhiteSpace(term))
            return;
        if (termForms == null)
            throw new ArgumentNullException(nameof(termForms));
        if (string.IsNullOrEmpty(langCode))
            throw new ArgumentNullException(nameof(langCode));

        term = term.Trim();

        if (_unflushedTermFormCache == null)
        {
            // The serializer is created lazily before the first Serialize call; every path that
            // serializes or deserializes must call this first.
            CreateCacheSerializerIfNull();

            // Добавление первой записи.
            _unflushedTermFormCache =
                new Dictionary<(string Term, string Language), CacheInfo>
                {
                    {(term, langCode), new CacheInfo(_cacheSerializer.Serialize(termForms), langCode)}
                };
        }
        else
        {
            // Проверка, есть ли уже такая запись.
            if (_unflushedTermFormCache.ContainsKey((term, langCode))) return;

            // Добавление записи.
            CreateCacheSerializerIfNull();
            _unflushedTermFormCache.Add((term, langCode),
                new CacheInfo(_cacheSerializer.Serialize(termForms), langCode));
        }
    }

    /// <summary>
    /// Получение словоформ из готового кэша.
    /// </summary>
    /// <param name="term">Слово.</param>
    /// <param name="langCode">ISO 3166-1 код языка.</param>
    /// <returns>
    /// <see cref="List{String}"/> - словоформы, если таковые оказались найдены, в обратном случае - null.
    /// Каждый элемент списка является словоформой.
    /// </returns>
    private List<string> GetCachedTermForms(string term, string langCode)
    {
        if (!IsCacheEnabled()) return null;

        if (string.IsNullOrEmpty(term))
            throw new ArgumentNullException(nameof(term));
        if (string.IsNullOrEmpty(langCode))
            throw new ArgumentNullException(nameof(langCode));

        // Поиск в несохранённом кэше.
        // Если found == true, то value не может быть == null, см. код: WriteToCache.
        if (_unflushedTermFormCache != null &&
            _unflushedTermFormCache.TryGetValue((term, langCode), out var value))
        {
            CreateCacheSerializerIfNull();
            return _cacheSerializer.Deserialize(value.TermForms);
        }

        // Поиск запроса в базе данных.
        // Если присутсвует информация об ошибке в прошлом происходившем открытии файла кэша,
        // то доступ к кэшу в базе данных прекращается.
        if (!_termFormCacheTableExists) return null;

        using (SqliteConnection conn =
               new($"Data Source={SqliteDatabaseHelpers.GetDatabaseFilePath(DatabasePath)};"))
        {
            try
            {
                conn.Open();
                if (conn.State == ConnectionState.Open)
                {
                    using (SqliteCommand cmd = new SqliteCommand(
                               "SELECT TermForms FROM InflectionCache WHERE Term = @term " +
                               "AND Language = @lang;",
                               conn))
                    {
                        cmd.Parameters.Add(new SqliteParameter("@term", term.Trim()));
                        cmd.Parameters.Add(new SqliteParameter("@lang", langCode));

                        try
                        {
                            using (SqliteDataReader sqlRead =
                                   cmd.ExecuteReader(CommandBehavior.SingleRow))
                            {
                                if (sqlRead.Read())
                                {
                                    CreateCacheSerializerIfNull();
                                    return _cacheSerializer.Deserialize((string)sqlRead["TermForms"]);
                                }
                            }
                        }
                        catch (SqliteException) // Присутствует таблица, но недоступна.
                        {
                            // Only a failure while reading disables later lookups; a failure
                            // opening the connection is swallowed and leaves the flag unchanged.
                            _termFormCacheTableExists = false;
                        }
                    }
                }
            }
            catch (SqliteException) // Отсутствует таблица (не была создана).
            {
                // Поиск в кэше базы данных не будет осуществлён.
            }
        }

        return null;
    }

    /// <summary>
    /// Создаёт очередной сериализатор для кэширования, если таковой ещё не создавался.
    /// </summary>
    private void CreateCacheSerializerIfNull()
    {
        if (_cacheSerializer == null)
            _cacheSerializer = new SimpleListSerializer
                {TagName = "tf"};
    }

    /// <summary>
    /// Пересоздает таблицу кэша, если она отсутствует.
    /// </summary>
    /// <param name="conn">Подключение к базе данных.</param>
    private void RecreateCacheTable(SqliteConnection conn)
    {
        bool found = true;

        // Попытка проверки наличия таблицы.
        _termFormCacheTableExists = true;
        using (SqliteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText =
                "SELECT count(*) FROM sqlite_master WHERE type='table' AND name='InflectionCache';";
            object result = cmd.ExecuteScalar();
            // The table is built only when the count is exactly "0"; a null scalar leaves found
            // true and nothing is created.
            if (result != null && result.ToString() == "0")
            {
                found = false;
            }
        }

        // Если не найден InflectionCache.
        if (!found)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                // DROP IF EXISTS guards against a leftover table the count did not report; an
                // existing InflectionCache with data is never dropped because this branch runs
                // only when none was found.
                cmd.CommandText =
                    "DROP TABLE IF EXISTS InflectionCache;CREATE TABLE InflectionCache (id INTEGER PRIMARY KEY " +
                    "AUTOINCREMENT, Term TEXT, TermForms TEXT, SaveDateTime TEXT, Language TEXT);" +
                    "CREATE INDEX index_term_cache ON InflectionCache (Term);";
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Записывает слово в список исключений.
    /// </summary>
    /// <param name="ignoredTerm">Слово для записи в список исключений.</param>
    /// <param name="langCode">ISO 3166-1 код языка.</param>
    private void WriteToIgnoreList(string ignoredTerm, string langCode)
    {
        if (!IsIgnoreListEnabled())
            return;

        if (string.IsNullOrWhiteSpace(ignoredTerm))
            return;
        if (string.IsNullOrEmpty(langCode))
            throw new ArgumentNullException(nameof(langCode));

        ignoredTerm = ignoredTerm.Trim();

        if (_unflushedExceptionCache == null)
        {
            // Добавление первой записи.
            _unflushedExceptionCache =
                new HashSet<(string Term, string Language)>
                {
                    (ignoredTerm, langCode),
                };
        }
        else
        {
            // Проверка, есть ли уже такая запись.
            if (_unflushedExceptionCache.Contains((ignoredTerm, langCode))) return;

            // Добавление записи.
            _unflushedExceptionCache.Add((ignoredTerm, langCode));
        }
    }

    /// <summary>
    /// Находится ли данное слово в списке исключений.
    /// </summary>
    /// <param name="langCode">ISO 3166-1 код языка.</param>
    /// <param name="ignoredTerm">Слово.</param>
    /// <returns>True, если это слово является исключением, в обратном случае - false.</returns>
    private bool IsIgnoredTerm(string ignoredTerm, string langCode)
    {
        if (!IsIgnoreListEnabled())
            return false;

        if (string.IsNullOrEmpty(ignoredTerm))
            throw new ArgumentNullException(nameof(ignoredTerm));
        if (string.IsNullOrEmpty(langCode))
            throw new ArgumentNullException(nameof(langCode));

        // Поиск в несохранённом списке исключений.
        if (_unflushedExceptionCache != null &&
            _unflushedExceptionCache.Contains((ignoredTerm, langCode))) return true;

        // Поиск запроса в базе данных.
        // Если присутсвует информация об ошибке в прошлом происходившем открытии файла списка исключении,
        // то доступ к списку исключений в базе данных прекращается.
        if (!_exceptionCacheTableExists) return false;

        using (SqliteConnection conn =
               new($"Data Source={SqliteDatabaseHelpers.GetDatabaseFilePath(DatabasePath)};"))
        {
            try
            {
                conn.Open();
                if (conn.State == ConnectionState.Open)
                {
                    using (SqliteCommand cmd = new SqliteCommand(
                               "SELECT Term FROM Exceptions WHERE Term = @term AND Language = @lang;",
                               conn))
                    {
                        cmd.Parameters.Add(new SqliteParameter("@term", ignoredTerm.Trim()));
                        cmd.Parameters.Add(new SqliteParameter("@lang", langCode));

                        try
                        {
                            using (SqliteDataReader sqlRead =
                                   cmd.ExecuteReader(CommandBehavior.SingleRow))
                            {
                                if (sqlRead.Read())
                                    return true;
                            }
                        }
                        catch (SqliteException) // Присутствует таблица, но недоступна.
                        {
                            _exceptionCacheTableExists = false;
                        }
                    }
                }
            }
            catch (SqliteException) // Отсутствует таблица (не была создана).
            {
                // Поиск в кэше базы данных не будет осуществлён.
            }
        }

        return false;
    }

    /// <summary>
    /// Пересоздает таблицу список исключений, если она отсутствует.
    /// </summary>
    /// <param name="conn">Подключение к базе данных.</param>
    private void RecreateIgnoreListTable(SqliteConnection conn)
    {
        bool found = true;

        // Попытка проверки наличия таблицы.
        _exceptionCacheTableExists = true;
        using (SqliteCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText =
                "SELECT count(*) FROM sqlite_master WHERE type='table' AND name='Exceptions';";
            object result = cmd.ExecuteScalar();
            if (result != null && result.ToString() == "0")
            {
                found = false;
            }
        }

        // Если не найден Exceptions.
        if (!found)
        {
            using (SqliteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText =
                    "DROP TABLE IF EXISTS Exceptions;CREATE TABLE Exceptions (id INTEGER PRIMARY KEY " +
                    "AUTOINCREMENT, Term TEXT, SaveDateTime TEXT, Language TEXT);" +
                    "CREATE INDEX index_term_exception ON Exceptions (Term);";
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Освобождает выделенные системные ресурсы.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Освобождает ресурсы, выделенные классом
    /// <see cref="OpenAiService"/>.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true"/> для очистки как управляемых, так и неуправляемых ресурсов,
    /// <see langword="false"/> для очистки только неуправляемых ресурсов.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
        if (_disposed) return;

        // The client is released only on explicit disposal; pending cache entries are not flushed
        // here, so FlushCachesToDatabase must be called first to keep them.
        if (disposing && _openAiClient != null)
        {
            _openAiClient.Dispose();
            // Nulling the client lets a later query create a new one, since QueryInflections
            // rebuilds it when it is null.
            _openAiClient = null;
        }

        _disposed = true;
    }

    #region ВНУТРЕННИЕ_КЛАССЫ

    /// <summary>
    /// Служебный класс для хранения данных о кэше.
    /// </summary>
    private class CacheInfo
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CacheInfo"/>.
        /// </summary>
        /// <param name="termForms">Словоформы.</param>
        /// <param name="language">Язык.</param>
        public CacheInfo(string termForms, string language)
        {
            TermForms = termForms;
            Language = language;
        }

        /// <summary>
        /// Возвращает словоформы.
        /// </summary>
        public string TermForms { get; }

        /// <summary>
        /// Возвращает язык.
        /// </summary>
        public string Language { get; }
    }

    #endregion

    /// <summary>
    /// Внутренний сериализатор данных кэширования.
    /// </summary>
    private SimpleListSerializer _cacheSerializer;

    /// <summary>
    /// Неофициальная закрытая база, используемая для кэширования слов.
    /// </summary>
    private Dictionary<(string Term, string Language), CacheInfo>
        _unflushedTermFormCache;

    /// <summary>
    /// Неофициальная закрытая база, используемая в качестве списка исключений.
    /// </summary>
    private HashSet<(string Term, string Language)> _unflushedExceptionCache;

    /// <summary>
    /// Используется ли таблица кэша словоформ в базе данных.
    /// </summary>
    private bool _termFormCacheTableExists = true;

    /// <summary>
    /// Используется ли таблица списка исключений в базе данных.
    /// </summary>
    private bool _exceptionCacheTableExists = true;

    /// <summary>
    /// Регулярное выражение для разделения законцовок запроса. 
    /// </summary>
    private readonly Regex _splitRegex = new(@"\s*;\s*", RegexOptions.Compiled);


    private OpenAIClient _openAiClient;
    private bool _disposed;
}
