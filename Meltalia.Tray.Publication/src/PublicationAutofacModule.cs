/*
 * Autofac module that registers, through the RegisterAllFlaggedTypesFromAssembly extension, the
 * types it selects from this module's own assembly.
 */
using Autofac;
using Meltalia.Tray.Utils.Autofac;

namespace Meltalia.Tray.Publication
{
    public class PublicationAutofacModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterAllFlaggedTypesFromAssembly(ThisAssembly);
        }
    }
}
