/*
 * Project-tree service for screen files. Renaming sets the envoy transaction manager's default
 * dirty state to true before running the base rename, and rename refactoring is reported as
 * unsupported.
 */
using System.Threading.Tasks;
using NationalInstruments.ProjectExplorer;
using NationalInstruments.ProjectExplorer.Design;
using NationalInstruments.SourceModel;
using NationalInstruments.SourceModel.Envoys;

namespace NationalInstruments.Hmi.Core.Screen
{
  /// <summary>
  /// Non-shared creation gives each request its own instance.
  /// </summary>
  [System.ComponentModel.Composition.Export(typeof(EnvoyService))]
  [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
  public class ScreenProjectItemInfoService : ProjectItemInfoSourceFileReferenceDefaultService
  {
    /// <inheritdoc />
    public override Task RenameAsync(ProjectItemViewModel projectItemViewModel, string name)
    {
      AssociatedEnvoy.TransactionManager.DefaultDirtyState = true;
      return base.RenameAsync(projectItemViewModel, name);
    }

    /// <inheritdoc />
    public override bool SupportsRenameRefactoring { get { return false; }}
  }
}
