// Stand-in for the UnityGoogleDrive library's Files API (list with a query, download), the part the game vendored
// without it. Not that library's code. Both run against GoogleDriveSettings.LocalFolder: "root" is that folder, its
// subfolders are Drive folders (mimeType application/vnd.google-apps.folder), and an id is a path relative to it.
// The list query (Q) is evaluated against the real entries; it supports clauses joined by "and":
//   'ID' in parents,  name = / != 'X',  mimeType = / != 'X',  trashed = true / false (nothing is trashed here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime.API.Data;
using DriveFile = Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime.API.Data.File;

namespace Assets.LorriTra.Core.Scripts.DataSystem.LiveOperations.GameConfigurationVersioning.Versioning.GoogleDriveConnection.Runtime.API
{
    public static class GoogleDriveFiles
    {
        internal const string FolderMimeType = "application/vnd.google-apps.folder";
        internal const string RootId = "root";

        /// <summary>
        /// Only Fields and Q are read here, and every match comes back in one FileList with no next
        /// page, unlike the Drive API, which pages list results and returns 100 files per page by
        /// default.
        /// </summary>
        public sealed class ListRequest : GoogleDriveRequest<FileList>
        {
            /// <summary>The fields to answer, e.g. "files(id)"; none means all.</summary>
            public List<string> Fields { get; set; }

            /// <summary>The search query.</summary>
            public string Q { get; set; }

            internal override string Describe() => "list q=" + (Q ?? "");

            internal override FileList Execute(out string error)
            {
                string root = LocalDrive.Root;
                List<Func<LocalDrive.Entry, bool>> clauses = LocalDrive.ParseQuery(Q, out List<string> parents, out error);
                if (error != null) return null;
                List<LocalDrive.Entry> entries = LocalDrive.AllEntries(root);
                foreach (string parentId in parents)
                {
                    if (parentId != RootId && !entries.Any(e => e.IsFolder && e.Id == parentId))
                    {
                        error = "404 File not found: " + parentId + ".";
                        return null;
                    }
                }
                HashSet<string> fields = LocalDrive.FileFields(Fields);
                List<DriveFile> files = entries
                    .Where(e => clauses.All(c => c(e)))
                    .Select(e => e.ToFile(fields))
                    .ToList();
                return new FileList { Files = files };
            }
        }

        public sealed class DownloadRequest : GoogleDriveRequest<DriveFile>
        {
            private readonly string m_FileId;

            internal DownloadRequest(string fileId)
            {
                m_FileId = fileId;
            }

            internal override string Describe() => "download " + m_FileId;

            internal override DriveFile Execute(out string error)
            {
                error = null;
                string path = LocalDrive.PathOf(m_FileId);
                if (path != null && Directory.Exists(path))
                {
                    error = "403 Only files with binary content can be downloaded: " + m_FileId + ".";
                    return null;
                }
                if (path == null || !System.IO.File.Exists(path))
                {
                    error = "404 File not found: " + m_FileId + ".";
                    return null;
                }
                DriveFile file = new LocalDrive.Entry(LocalDrive.Root, path, false).ToFile(null);
                file.Content = System.IO.File.ReadAllBytes(path);
                return file;
            }
        }

        public static DownloadRequest Download(string fileId)
        {
            return new DownloadRequest(fileId);
        }
    }

    /// <summary>The local folder seen as a Drive.</summary>
    internal static class LocalDrive
    {
        internal sealed class Entry
        {
            public readonly string Id;
            public readonly string ParentId;
            public readonly string Name;
            public readonly string Path;
            public readonly bool IsFolder;

            public Entry(string root, string path, bool isFolder)
            {
                Path = path;
                IsFolder = isFolder;
                Name = System.IO.Path.GetFileName(path);
                Id = System.IO.Path.GetRelativePath(root, path).Replace('\\', '/');
                int slash = Id.LastIndexOf('/');
                ParentId = slash < 0 ? GoogleDriveFiles.RootId : Id.Substring(0, slash);
            }

            public string MimeType => IsFolder ? GoogleDriveFiles.FolderMimeType : MimeTypeOf(Name);

            /// <summary>The Drive file, with only the asked fields (all when fields is null).</summary>
            public DriveFile ToFile(HashSet<string> fields)
            {
                // Only id, name and mimeType are ever filled in this stub; other Drive fields that
                // are asked for, such as size or parents, stay unset, where the Drive API would
                // return them.
                DriveFile file = new DriveFile();
                if (Wants(fields, "id")) file.Id = Id;
                if (Wants(fields, "name")) file.Name = Name;
                if (Wants(fields, "mimeType")) file.MimeType = MimeType;
                return file;
            }

            private static bool Wants(HashSet<string> fields, string field) => fields == null || fields.Contains(field);
        }

        internal static string Root => System.IO.Path.GetFullPath(GoogleDriveSettings.LocalFolder);

        /// <summary>Every folder and file under the root, by id.</summary>
        internal static List<Entry> AllEntries(string root)
        {
            List<Entry> entries = new List<Entry>();
            if (!Directory.Exists(root)) return entries;
            foreach (string dir in Directory.GetDirectories(root, "*", SearchOption.AllDirectories))
                entries.Add(new Entry(root, dir, true));
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                entries.Add(new Entry(root, file, false));
            return entries.OrderBy(e => e.Id, StringComparer.Ordinal).ToList();
        }

        /// <summary>The local path of an id, or null when the id leads outside the root.</summary>
        internal static string PathOf(string id)
        {
            string root = Root;
            if (string.IsNullOrEmpty(id)) return null;
            if (id == GoogleDriveFiles.RootId) return root;
            string path = System.IO.Path.GetFullPath(System.IO.Path.Combine(root, id));
            string rootWithSeparator = root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? root : root + System.IO.Path.DirectorySeparatorChar;
            return path.StartsWith(rootWithSeparator, StringComparison.Ordinal) ? path : null;
        }

        /// <summary>
        /// Only four extensions are recognised here, and anything else is reported as
        /// application/octet-stream, unlike Drive, which keeps the type given at upload or detects
        /// it from a much wider range.
        /// </summary>
        internal static string MimeTypeOf(string name)
        {
            switch (System.IO.Path.GetExtension(name).ToLowerInvariant())
            {
                case ".json": return "application/json";
                case ".txt": return "text/plain";
                case ".csv": return "text/csv";
                default: return "application/octet-stream";
            }
        }

        /// <summary>The fields asked inside "files(...)", or null for all.</summary>
        internal static HashSet<string> FileFields(List<string> fields)
        {
            if (fields == null || fields.Count == 0) return null;
            HashSet<string> result = new HashSet<string>();
            foreach (string field in fields)
            {
                string f = field.Trim();
                if (f == "*" || f == "files" || f == "files(*)") return null;
                if (f.StartsWith("files(") && f.EndsWith(")"))
                {
                    foreach (string part in f.Substring(6, f.Length - 7).Split(','))
                        result.Add(part.Trim());
                }
            }
            return result;
        }

        /// <summary>Parses the query into clauses that all must hold, and the folder ids named by "'ID' in parents";
        /// sets error (Drive's 400) when it can't.</summary>
        internal static List<Func<Entry, bool>> ParseQuery(string query, out List<string> parents, out string error)
        {
            error = null;
            parents = new List<string>();
            List<Func<Entry, bool>> clauses = new List<Func<Entry, bool>>();
            List<string> tokens;
            try
            {
                tokens = Tokenize(query ?? "");
            }
            catch (FormatException e)
            {
                error = "400 Invalid Value: " + e.Message;
                return null;
            }
            int i = 0;
            while (i < tokens.Count)
            {
                if (clauses.Count > 0)
                {
                    if (!tokens[i].Equals("and", StringComparison.OrdinalIgnoreCase))
                    {
                        error = "400 Invalid Value: only clauses joined by 'and' are supported, found '" + tokens[i] + "'";
                        return null;
                    }
                    i++;
                }
                if (i + 2 >= tokens.Count)
                {
                    error = "400 Invalid Value: incomplete clause at the end of the query";
                    return null;
                }
                string left = tokens[i], op = tokens[i + 1], right = tokens[i + 2];
                i += 3;
                if (IsString(left) && op == "in" && right == "parents")
                {
                    string parent = Unquote(left);
                    parents.Add(parent);
                    clauses.Add(e => e.ParentId == parent);
                    continue;
                }
                if (op != "=" && op != "!=")
                {
                    error = "400 Invalid Value: unsupported operator '" + op + "'";
                    return null;
                }
                bool equal = op == "=";
                if ((left == "name" || left == "mimeType") && IsString(right))
                {
                    string value = Unquote(right);
                    if (left == "name") clauses.Add(e => (e.Name == value) == equal);
                    else clauses.Add(e => (e.MimeType == value) == equal);
                    continue;
                }
                if (left == "trashed" && (right == "true" || right == "false"))
                {
                    bool wanted = right == "true";
                    clauses.Add(e => (!wanted) == equal);
                    continue;
                }
                error = "400 Invalid Value: unsupported clause " + left + " " + op + " " + right;
                return null;
            }
            return clauses;
        }

        private static bool IsString(string token) => token.Length >= 2 && token[0] == '\'';

        private static string Unquote(string token) => token.Substring(1, token.Length - 2);

        /// <summary>Splits the query into words, operators and quoted strings (kept as 'value', unescaped).</summary>
        private static List<string> Tokenize(string query)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < query.Length)
            {
                char c = query[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '\'')
                {
                    StringBuilder value = new StringBuilder("'");
                    i++;
                    while (true)
                    {
                        if (i >= query.Length) throw new FormatException("unterminated string");
                        char s = query[i++];
                        if (s == '\\')
                        {
                            if (i >= query.Length) throw new FormatException("unterminated escape");
                            value.Append(query[i++]);
                        }
                        else if (s == '\'') break;
                        else value.Append(s);
                    }
                    tokens.Add(value.Append('\'').ToString());
                    continue;
                }
                if (c == '!' && i + 1 < query.Length && query[i + 1] == '=') { tokens.Add("!="); i += 2; continue; }
                if (c == '=') { tokens.Add("="); i++; continue; }
                if (char.IsLetterOrDigit(c) || c == '_')
                {
                    int start = i;
                    while (i < query.Length && (char.IsLetterOrDigit(query[i]) || query[i] == '_')) i++;
                    tokens.Add(query.Substring(start, i - start));
                    continue;
                }
                throw new FormatException("unexpected '" + c + "'");
            }
            return tokens;
        }
    }
}
