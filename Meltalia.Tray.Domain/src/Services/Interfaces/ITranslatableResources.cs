using System.Globalization;

namespace Meltalia.Tray.Domain.Services.Interfaces
{
    /// <summary>
    /// Localised interface texts for one culture.
    /// </summary>
    public interface ITranslatableResources
    {
        /// <summary>
        /// The culture these texts belong to.
        /// </summary>
        CultureInfo CultureInfo { get; }

        #region Question Controls

        // ReSharper disable once UnusedMemberInSuper.Global

        string Show { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string ShowNow { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string NotNow { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string WhenToRemind { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string Never { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string Later { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string PendingMessages { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string NoNewMessages { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string Ok { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string NotAtAllLikely { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string ExtremelyLikely { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string SelectAsMany { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string WantToRemindLater { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string IfYouChooseNo { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string RemindMeLater { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string YesRemindMeLater { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string NoCloseIt { get; }

        // ReSharper disable once UnusedMemberInSuper.Global
        string Back { get; }

        #endregion
    }
}
