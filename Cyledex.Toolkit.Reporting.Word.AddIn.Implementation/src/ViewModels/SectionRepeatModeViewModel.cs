using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;

using Cyledex.Toolkit.Reporting.Word.Model;

namespace Cyledex.Toolkit.Reporting.Word.AddIn.ViewModels
{
    ///<summary>View model for <see cref="SectionRepeatMode"/></summary>
    public record SectionRepeatModeViewModel(SectionRepeatMode SectionRepeatMode, string Name, string Description)
    {
    }
}
