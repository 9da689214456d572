using System.Threading.Tasks;
using NationalInstruments.ProjectExplorer;
using NationalInstruments.ProjectExplorer.Design;
using NationalInstruments.SourceModel;

namespace NationalInstruments.Hmi.Core.Screen
{
  public class ScreenProjectItemInfoService : ProjectItemInfoSourceFileReferenceDefaultService
  {
    /// <inheritdoc />
    public override Task RenameAsync(ProjectItemViewModel projectItemViewModel, string name)
    {
      // Renaming marks the item dirty so the new name gets saved.
      AssociatedEnvoy.TransactionManager.DefaultDirtyState = true;
      return base.RenameAsync(projectItemViewModel, name);
    }

    /// <inheritdoc />
    public override bool SupportsRenameRefactoring { get { return false; }}
  }
}
