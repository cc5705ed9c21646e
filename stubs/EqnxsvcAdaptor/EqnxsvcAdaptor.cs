// Stand-in for the client of the back-end screening service, which can't be had here.
// Each call reads the store file named by EQNXSVC_STORE: UTF-8, one screen a line, fields split
// on '|': folder type, folder name, screen id, screen name, then the screen's criteria.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EqnxsvcAdaptor
{
    public enum FolderType
    {
        SAVED_SCREENS
    }

    public class Folder
    {
        public string Name { get; set; }
    }

    public struct Screen
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public Folder folder { get; set; }
    }

    public class Criterion
    {
        public string Content { get; set; }
    }

    public class EqnxsvcAdaptor
    {
        public List<Folder> GetFolders(FolderType folderType)
        {
            return Store().Where(fields => fields[0] == folderType.ToString()).Select(fields => fields[1]).Distinct()
                .Select(name => new Folder { Name = name }).ToList();
        }

        public List<Screen> GetScreens(List<Folder> folders)
        {
            return Store().Where(fields => folders.Any(folder => folder.Name == fields[1]))
                .Select(fields => new Screen { Id = fields[2], Name = fields[3], folder = new Folder { Name = fields[1] } })
                .ToList();
        }

        public List<Criterion> GetScreenCriteria(Screen screen)
        {
            return Store().Where(fields => fields[2] == screen.Id).Take(1).SelectMany(fields => fields.Skip(4))
                .Select(content => new Criterion { Content = content }).ToList();
        }

        private static List<string[]> Store()
        {
            var path = Environment.GetEnvironmentVariable("EQNXSVC_STORE");
            if (String.IsNullOrEmpty(path))
            {
                throw new InvalidOperationException("EQNXSVC_STORE is not set");
            }
            return File.ReadAllLines(path, Encoding.UTF8).Where(line => line.Trim().Length > 0)
                .Select(line => line.Split('|')).ToList();
        }
    }
}
