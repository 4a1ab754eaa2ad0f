namespace GalmeRen.API.Repositories.ImportantMatterDescription;

public static class ImportantMatterDescriptionRepositoryFactory
{
    public static ImportantMatterDescriptionRepositoryBase Repository
    {
        get
        {
#if PRODUCT_CODE_ST_ASY
            return new ImportantMatterDescriptionRepositoryVPNST();
#elif (PRODUCT_CODE_ST_PC_LITE || PRODUCT_CODE_ST_PC_PRO)
            return new ImportantMatterDescriptionRepositoryPcST();
#elif (PRODUCT_CODE_ST_PELNENIA_LITE || PRODUCT_CODE_ST_PELNENIA_PRO)
            return new ImportantMatterDescriptionRepositoryProST();
#elif PRODUCT_CODE_ST_OEM
            return new ImportantMatterDescriptionRepositoryOEMST();
#else
            throw new Exceptions.GalmeRenAppException($"プロダクトコードを設定してください。 App.Envの[ProductCode:ST]");
#endif
        }
    }
}
