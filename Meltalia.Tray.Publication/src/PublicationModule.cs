/*
 * Composite application module named Publication that declares a dependency on the Access module
 * and names PublicationAutofacModule in its ModuleTypes attribute. The constructor stores the
 * injected region, customization and branding managers, and resolves the publications loader from
 * the service locator. Initialize registers QuestionContainerView with the tray popup region, then
 * starts the customization manager, the branding manager and publication loading, in that order.
 */
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using CommonServiceLocator;
using Meltalia.Tray.Infrastructure;
using Meltalia.Tray.Infrastructure.Region;
using Meltalia.Tray.Publication.Services.Interfaces;
using Meltalia.Tray.Publication.Views;

namespace Meltalia.Tray.Publication
{
    [Module(ModuleName = "Publication")]
    [ModuleDependency("Access")]
    [ModuleTypes(typeof(PublicationAutofacModule))]
    public class PublicationModule : IModule
    {
        private readonly IRegionManager regionManager;

        private readonly IPublicationsLoader publicationsLoader;
        private readonly ICustomizationManager customizationManager;
        private readonly IBrandingManager brandingManager;

        public PublicationModule(IRegionManager regionManager, IServiceLocator locator, ICustomizationManager customizationManager, IBrandingManager brandingManager)
        {
            this.regionManager = regionManager;
            this.customizationManager = customizationManager;
            this.brandingManager = brandingManager;
            // The loader is resolved here rather than in Initialize, so it must already be
            // registered when this module is constructed.
            publicationsLoader = locator.GetInstance<IPublicationsLoader>();
        }

        public void Initialize()
        {
            regionManager.RegisterViewWithRegion(RegionNames.TrayPopupRegion, typeof(QuestionContainerView));
            customizationManager.Start();
            brandingManager.Start();
            publicationsLoader.StartLoadingPublications();
        }
    }
}
