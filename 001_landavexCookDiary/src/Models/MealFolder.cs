/*
 * Folder that reports ".meal" as the file extension of its children and otherwise behaves as its
 * base Folder.
 */
using landavex.CookDiary.Localization;
using landavex.CookDiary.ViewModels;

namespace landavex.CookDiary.Models
{
  public class MealFolder : Folder
  {
    public MealFolder(CookDiary cookDiary, Folder parent) : base(cookDiary, parent) { }

    public override string ChildFileExtension { get { return ".meal"; } }
  }
}
