/*
 * Builds the certificate request sent as EscAddCertRequestReq from PersonalData: an ordered list
 * of subject RDN entries, an optional email alternative name, and fixed key usage and extended key
 * usage sections. GetEscAddRequestReq builds a personal request whose subject depends on the
 * service provider and the billing type. GetEscSealAddRequestReq builds a seal request and throws
 * when a required organization field is missing. Both methods end with the same key usage (digital
 * signature and non-repudiation, critical) and the same two extended key usage OIDs
 * (non-critical). Subject entries appear in the order of the Add calls, so moving a block changes
 * the order of the subject.
 */
using TelviLix.Exceptions;
using TelviLix.Services.Esc.Operations;
using TelviLix.Utils;
using System;
using System.Collections.Generic;
using CertRequest = TelviLix.Services.Esc.Operations.CertRequest;

namespace TelviLix.Utils
{
    public static class EscUtils
    {
        /// <summary>
        /// Joined to the first organization unit with one space for ServiceProviders.TalvoZo, so a
        /// unit "12345" becomes "OSC 12345".
        /// </summary>
        private const string TalvoZoPersonalNumberPrefix = "OSC";

        /// <summary>
        /// billingType matters only when it equals "Q-MA:RS-SK". That value drops the common name
        /// and the country. Any other value, including the default, keeps both.
        /// </summary>
        public static EscAddCertRequestReq GetEscAddRequestReq(PersonalData pd, ServiceProviders sp, string billingType = "Q-PE:RS-CZ")
        {
            var req = new EscAddCertRequestReq();

            // The subject starts empty, and each attribute is added only when it is non-blank, so
            // a PersonalData with no names gets no GivenName, Surname or CommonName entry.
            req.Subject = new List<CertRequest.SubjectRdn>();
            if (!string.IsNullOrWhiteSpace(pd.GivenName))
            {
                req.Subject.Add(new CertRequest.SubjectRdn(CertReqConstants.Oid_GivenName, pd.GivenName));
            }

            if (!string.IsNullOrWhiteSpace(pd.Surname))
            {
                req.Subject.Add(new CertRequest.SubjectRdn(CertReqConstants.Oid_Surname, pd.Surname));
            }
            // The common name needs both names. With only one of them, that name still gets its
            // own entry above, but no common name is written.
            if (!string.IsNullOrWhiteSpace(pd.GivenName) && !string.IsNullOrWhiteSpace(pd.Surname) && (billingType != "Q-MA:RS-SK"))
            {
                // Example: GivenName "Given", Surname "Last", TitleBefore "Ing.", TitleAfter
                // "PhD." gives "Ing. Given Last PhD."; blank titles are left out without adding
                // spaces.
                var cn = pd.GivenName + " " + pd.Surname;
                if (!string.IsNullOrWhiteSpace(pd.TitleBefore))
                {
                    cn = pd.TitleBefore + " " + cn;
                }

                if (!string.IsNullOrWhiteSpace(pd.TitleAfter))
                {
                    cn = cn + " " + pd.TitleAfter;
                }

                req.Subject.Add(new CertRequest.SubjectRdn(CertReqConstants.Oid_CommonName, cn));
            }

            if (!string.IsNullOrWhiteSpace(pd.Country) && (billingType != "Q-MA:RS-SK"))
            {
                req.Subject.Add(new CertRequest.SubjectRdn(CertReqConstants.Oid_CountryName, pd.Country));
            }
            // The organization identifier and the units are written only inside this branch, so
            // they are dropped when OrganizationName is blank.
            if (!string.IsNullOrWhiteSpace(pd.OrganizationName))
            {
                req.Subject.Add(new CertRequest.SubjectRdn(CertReqConstants.Oid_OrganizationName, pd.OrganizationName));

                if (!string.IsNullOrWhiteSpace(pd.OrganizationIdentifier))
                {
                    req.Subject.Add(new CertRequest.SubjectRdn(CertReqConstants.Oid_OrganizationIdentifier, pd.OrganizationIdentifier));
                }

                if (pd.OrganizationUnits != null)
                {
                    // For TalvoZo the units are written by the provider block further down, which
                    // runs whether or not OrganizationName is set.
                    if (sp != ServiceProviders.TalvoZo) // Pre TalvoZo je toto nastavovane nizsie
                    {
                        foreach (var ou in pd.OrganizationUnits)
                        {
                            req.Subject.Add(new CertRequest.SubjectRdn(CertReqConstants.Oid_OrganizationUnitName, ou));
                        }
                    }
                }
            }

            // Specific for T-Mobile - ProductOptions: [ 2.5.4.11 [UTF-8 String] OSC PersonalNumberString ]

            if (sp == ServiceProviders.TalvoZo)
            {
                // TalvoZo needs at least one unit; a null or empty array throws
                // ErrorCode.BadParameter, and no request is returned.
                if (pd.OrganizationUnits == null || pd.OrganizationUnits.Length < 1)
                {
                    throw new TelviLixException("Selected Service Provider is T-Mobile, but Personal data doesn't contain Personal number in PersonalData.OrganizationUnits[0]!!!", ErrorCode.BadParameter);
                }

                // Unlike the other subject values, this unit is not checked for blank. A null
                // first unit still produces the entry "OSC ".
                req.Subject.Add(new CertRequest.SubjectRdn(CertReqConstants.Oid_OrganizationUnitName, TalvoZoPersonalNumberPrefix + " " + pd.OrganizationUnits[0]));

                // For this provider only the first two units are used; units at index 2 and later
                // are not written.
                if (pd.OrganizationUnits.Length >= 2)
                {
                    req.Subject.Add(new CertRequest.SubjectRdn(CertReqConstants.Oid_OrganizationUnitName, pd.OrganizationUnits[1]));
                }
            }

            // SubjectAlternativeName stays unset when the email is blank, so there is no empty
            // alternative-name section.
            if (!string.IsNullOrWhiteSpace(pd.Email))
            {
                req.SubjectAlternativeName = new CertRequest.SubjectAlternativeNameDto();
                req.SubjectAlternativeName.Critical = false;
                req.SubjectAlternativeName.GeneralName.Add(new CertRequest.GeneralNameDto(CertReqConstants.SAN_Email, pd.Email));
            }
            // Keyusage
            req.KeyUsage = new CertRequest.KeyUsageDto();
            // The personal and seal requests both mark this critical and list the same two uses.
            req.KeyUsage.Critical = true;
            req.KeyUsage.KeyUseVals.Add(CertReqConstants.KU_DigitalSignature);
            req.KeyUsage.KeyUseVals.Add(CertReqConstants.KU_NonRepudiation);
            // EKU
            req.ExtendedKeyUsage = new CertRequest.ExtendedKeyUsageDto();
            req.ExtendedKeyUsage.Critical = false; // <--- OID EmailProtection + DocSign:  false   alebo   len samotný DocSign: true
            req.ExtendedKeyUsage.Oids.Add(CertReqConstants.EKUOid_EmailProtection);
            req.ExtendedKeyUsage.Oids.Add(CertReqConstants.EKUOid_DocumentSigning);
            return req;
        }

        /// <summary>
        /// The seal checks run in this order: country, organization name, organization identifier.
        /// The first one missing throws ArgumentException. These checks use IsNullOrEmpty, so a
        /// whitespace-only value passes here, while the personal path treats it as blank.
        /// </summary>
        public static EscAddCertRequestReq GetEscSealAddRequestReq(PersonalData pd)
        {
            var req = new EscAddCertRequestReq();

            req.Subject = new List<CertRequest.SubjectRdn>();
            // Country
            if (string.IsNullOrEmpty(pd.Country))
            {
                throw new ArgumentException("No country name was supplied");
            }
            else
            {
                req.Subject.Add(new CertRequest.SubjectRdn
                {
                    Oid = CertReqConstants.Oid_CountryName,
                    Data = pd.Country
                });
            }

            // Organization name
            if (string.IsNullOrEmpty(pd.OrganizationName))
            {
                throw new ArgumentException("No organisation name was supplied");
            }
            else
            {
                req.Subject.Add(new CertRequest.SubjectRdn
                {
                    Oid = CertReqConstants.Oid_OrganizationName,
                    Data = pd.OrganizationName
                });

                // The common name repeats the organization name, so an organization "X" appears
                // under both the OrganizationName and CommonName OIDs.
                req.Subject.Add(new CertRequest.SubjectRdn
                {
                    Oid = CertReqConstants.Oid_CommonName,
                    Data = pd.OrganizationName
                });
            }

            // Organization identifier
            if (string.IsNullOrEmpty(pd.OrganizationIdentifier))
            {
                throw new ArgumentException("No organisation identifier was supplied");
            }
            else
            {
                req.Subject.Add(new CertRequest.SubjectRdn
                {
                    Oid = CertReqConstants.Oid_OrganizationIdentifier,
                    Data = pd.OrganizationIdentifier
                });
            }

            // OU
            if (pd.OrganizationUnits != null)
            {
                // Every unit is added as given, with no blank check, no count limit and no prefix,
                // unlike the TalvoZo path of the personal request.
                foreach (var ou in pd.OrganizationUnits)
                {
                    req.Subject.Add(new CertRequest.SubjectRdn
                    {
                        Oid = CertReqConstants.Oid_OrganizationUnitName,
                        Data = ou
                    });
                }
            }

            // State or Province name
            if (!string.IsNullOrEmpty(pd.StateOrProvinceName))
            {
                // The optional address parts follow the units in this order: state or province,
                // street, postal code. Each is skipped when null or empty.
                req.Subject.Add(new CertRequest.SubjectRdn
                {
                    Oid = CertReqConstants.Oid_StateOrProvinceName,
                    Data = pd.StateOrProvinceName
                });
            }

            // Street
            if (!string.IsNullOrEmpty(pd.Street))
            {
                req.Subject.Add(new CertRequest.SubjectRdn
                {
                    Oid = CertReqConstants.Oid_StreetAddress,
                    Data = pd.Street
                });
            }

            // Zip code
            if (!string.IsNullOrEmpty(pd.ZipCode))
            {
                req.Subject.Add(new CertRequest.SubjectRdn
                {
                    Oid = CertReqConstants.Oid_PostalCode,
                    Data = pd.ZipCode
                });
            }

            // Email
            if (!string.IsNullOrWhiteSpace(pd.CompanyMail))
            {
                // The seal takes its alternative-name email from CompanyMail, not from Email, and
                // is checked with IsNullOrWhiteSpace.
                req.SubjectAlternativeName = new CertRequest.SubjectAlternativeNameDto();
                req.SubjectAlternativeName.Critical = false;
                req.SubjectAlternativeName.GeneralName.Add(new CertRequest.GeneralNameDto(CertReqConstants.SAN_Email, pd.CompanyMail));
            }

            // Keyusage
            req.KeyUsage = new CertRequest.KeyUsageDto();
            // This key usage matches the personal request, so both kinds of certificate carry
            // digital signature and non-repudiation.
            req.KeyUsage.Critical = true;
            req.KeyUsage.KeyUseVals.Add(CertReqConstants.KU_DigitalSignature);
            req.KeyUsage.KeyUseVals.Add(CertReqConstants.KU_NonRepudiation);

            // EKU
            req.ExtendedKeyUsage = new CertRequest.ExtendedKeyUsageDto();
            req.ExtendedKeyUsage.Critical = false; // <--- OID EmailProtection + DocSign:  false   alebo   len samotný DocSign: true
            req.ExtendedKeyUsage.Oids.Add(CertReqConstants.EKUOid_EmailProtection);
            req.ExtendedKeyUsage.Oids.Add(CertReqConstants.EKUOid_DocumentSigning);

            return req;
        }
    }
}
