/*
 * Data for one main menu entry: id, title, icon, a target page type, and a source address with its
 * SourceTypes kind.
 */
using companion_xamarin.Enums;
using System;

namespace companion_xamarin.Models
{
    public class MainMenuItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
        public string SourceURL { get; set; }
        public SourceTypes SourceType { get; set; }
    }
}
