/*
 * Employer document kinds with fixed numeric codes: CNPJ is 1, CPF is 2.
 */
namespace SeldaDor.Business
{
    public enum EmployerDocType
    {
        CNPJ=1,
        CPF=2
    };
}
